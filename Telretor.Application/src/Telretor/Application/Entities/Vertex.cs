/*
 * Paints a mesh in one flat color by writing the same color to every vertex; the double overload
 * converts its components to float first.
 */
using System;
using System.Linq;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Platform;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telretor.Application.Entities
{
	public class Vertex : MonoBehaviour
	{
		public virtual void SetColor(Color color)
		{
			var mesh = GetComponent<MeshFilter>().mesh;
			mesh.colors = Enumerable.Repeat(color, mesh.vertices.Length).ToArray();
		}

		public virtual void SetColor(double r, double g, double b)
		{
			SetColor(new Color((float)r, (float)g, (float)b));
		}
	}
}
