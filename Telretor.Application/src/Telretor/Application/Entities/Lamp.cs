/*
 * Pooled lamp that picks a random mesh each time it is created; RoomGenerator reads y for its
 * height and width to space it along z.
 */
using System;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telretor.Application.Entities
{
    public class Lamp : RoomObject, IPoolable
    {
        #region FIELDS
        public Mesh[] meshes;
        public float y = -13.0f;
        public float width = 15.0f;
        #endregion FIELDS

        protected override void OnCreate()
        {
            base.OnCreate();
            GetComponent<MeshFilter>().mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];
        }
    }
}
