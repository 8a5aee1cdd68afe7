// Stand-in for the Unity engine (UnityEngine): inspector attributes, hide flags and layer names, written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Attributes ------------------------------------------------------------

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	/// <summary>A non-public field that is serialized (kept by Instantiate and JsonUtility).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// Flags and layers ------------------------------------------------------

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
	}

	public struct LayerMask
	{
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
		};

		/// <summary>
		/// Built-in names keep their numbers; any other name gets the next free layer from 8 on,
		/// the same one on every call. -1 once the 32 layers are used up.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			lock (layers)
			{
				if (!layers.TryGetValue(layerName, out int layer))
				{
					layer = 8 + layers.Count - 5;
					if (layer > 31) return -1;
					layers[layerName] = layer;
				}
				return layer;
			}
		}
	}
}
