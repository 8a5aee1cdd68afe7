/*
 * A poolable obstacle that gives its MeshFilter a random entry of meshes when created; meshes must
 * not be empty, or indexing throws.
 */
using System;
using Telretor.Entities;
using Telretor;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Dice : Obstacle, IPoolable
    {
        public Texture[] textures;

        public Mesh[] meshes;

        protected override void OnCreate()
        {
            base.OnCreate();

            GetComponent<MeshFilter>().mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];
        }
    }
}
