// Stand-in for the Unity engine: Resources, serving what the host registers and the text files of the game's Resources folder.

using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		private static readonly List<string> paths = new List<string>();
		private static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
		private static string folder;

		/// <summary>
		/// Stand-in only (the host): serves obj under path. A GameObject and its children become an asset: no lifecycle
		/// messages, not found by FindObjectsOfType, cloned into the scene by Instantiate.
		/// </summary>
		public static void Register(string path, Object obj)
		{
			if (!assets.ContainsKey(path))
			{
				paths.Add(path);
			}

			assets[path] = obj;
			GameObject go = obj is Component ? ((Component) obj).gameObject : obj as GameObject;

			if (go != null)
			{
				Engine.MarkAsset(go);
			}
		}

		/// <summary>
		/// Stand-in only (the host): text files there (.json, .txt, .bytes) are TextAssets by their path without extension.
		/// </summary>
		public static void SetFolder(string dir)
		{
			folder = dir;
			texts.Clear();
		}

		internal static void Clear()
		{
			foreach (Object asset in assets.Values)
			{
				if (!ReferenceEquals(asset, null))
				{
					asset.destroyed = true;
				}
			}

			assets.Clear();
			paths.Clear();
			texts.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T) Load(path, typeof(T));
		}

		/// <summary>
		/// The registered object (or the component of that type on a registered GameObject), else a text file; null when missing.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			Object asset;

			if (assets.TryGetValue(path, out asset) && Match(asset, type))
			{
				return Match(asset, type);
			}

			return type.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null;
		}

		/// <summary>
		/// Every registered path directly under the folder whose object is, or whose GameObject has, a T.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string prefix = path.TrimEnd('/') + "/";

			foreach (string name in paths)
			{
				if (name.StartsWith(prefix) && name.IndexOf('/', prefix.Length) < 0 && Match(assets[name], typeof(T)))
				{
					found.Add((T) Match(assets[name], typeof(T)));
				}
			}

			return found.ToArray();
		}

		/// <summary>
		/// Every live object of the type, scene or asset, active or not, in an array of exactly that element type.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();

			foreach (GameObject go in Engine.objects)
			{
				if (!go.destroyed)
				{
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}

					foreach (Component component in go.components)
					{
						if (type.IsInstanceOfType(component))
						{
							found.Add(component);
						}
					}
				}
			}

			foreach (Object asset in assets.Values)
			{
				if (Object.Alive(asset) && type.IsInstanceOfType(asset) && !found.Contains(asset))
				{
					found.Add(asset);
				}
			}

			Object[] result = (Object[]) Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return (T[]) FindObjectsOfTypeAll(typeof(T));
		}

		private static Object Match(Object asset, Type type)
		{
			if (!Object.Alive(asset))
			{
				return null;
			}

			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}

			GameObject go = asset is Component ? ((Component) asset).gameObject : asset as GameObject;

			if (go == null)
			{
				return null;
			}

			return type.IsInstanceOfType(go) ? go : go.GetComponent(type);
		}

		private static TextAsset LoadText(string path)
		{
			TextAsset text = null;

			if (folder != null && !texts.TryGetValue(path, out text))
			{
				foreach (string extension in new[] { ".json", ".txt", ".bytes" })
				{
					string file = Path.Combine(folder, path + extension);

					if (text == null && File.Exists(file))
					{
						text = new TextAsset(File.ReadAllText(file));
						text.name = Path.GetFileName(path);
						texts[path] = text;
					}
				}
			}

			return text;
		}
	}
}
