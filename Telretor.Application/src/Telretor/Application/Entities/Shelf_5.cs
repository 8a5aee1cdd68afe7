/*
 * Pooled shelf whose y and width RoomGenerator reads to place it and advance its z cursor.
 */
using System;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telretor.Application.Entities
{
    public class Shelf_5 : RoomObject, IPoolable
    {
        #region FIELDS
        public float y = -13.0f;
        public float width = 20.0f;
        #endregion FIELDS

    }
}
