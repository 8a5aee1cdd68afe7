/*
 * A poolable coin pickup whose OnCreate, after the base setup, sets its scale to 1 and its Y
 * rotation to 0 and enables its BoxCollider.
 */
using Telretor;
using Telretor.Entities;
using System;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace Telretor.Application.Entities
{
    public class Coin : Pickup, IPoolable
    {

        protected override void OnCreate()
        {
            base.OnCreate();

            this.SetScale(1f);
            GetComponent<BoxCollider>().enabled = true;
            this.SetRotationY(0);
        }
    }
}
