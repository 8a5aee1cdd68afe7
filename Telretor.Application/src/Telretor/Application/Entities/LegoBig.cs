/*
 * A poolable obstacle that picks a random mesh and, independently, a random Vertex colour when
 * created; both arrays must be non-empty, or indexing throws.
 */
using System;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class LegoBig : Obstacle, IPoolable
    {
        public Mesh[] meshes;
        public Color32[] colors;

        protected override void OnCreate()
        {
            base.OnCreate();

            GetComponent<MeshFilter>().mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];

            GetComponent<Vertex>().SetColor(colors[UnityEngine.Random.Range(0, colors.Length)]);
        }
    }
}
