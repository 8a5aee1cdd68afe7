/*
 * A poolable obstacle that gives its Vertex component a random entry of colors when created;
 * colors must not be empty, or indexing throws.
 */
using System;
using Telretor;
using Telretor.Entities;
using DG.Tweening;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Cup : Obstacle, IPoolable
    {
        public Color32[] colors;
        protected override void OnCreate()
        {
            base.OnCreate();

            GetComponent<Vertex>().SetColor(colors[UnityEngine.Random.Range(0, colors.Length)]);
        }
    }
}
