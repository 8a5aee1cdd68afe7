/*
 * Pooled wall piece that RoomGenerator places in mirrored pairs on both sides of the path.
 */
using System;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telretor.Application.Entities
{
    public class Wall : RoomObject, IPoolable
    {
        #region FIELDS
        #endregion FIELDS

    }
}
