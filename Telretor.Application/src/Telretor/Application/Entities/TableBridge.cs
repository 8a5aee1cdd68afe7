/*
 * A poolable room piece whose OnCreate sets its X scale to 2 after the base setup has run.
 */
using Telretor.Entities;
using Telretor;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class TableBridge : RoomObject, IPoolable
    {
        protected override void OnCreate()
        {
            base.OnCreate();

            float scale = 2.0f;
            this.SetScaleX(scale);
        }
    }
}
