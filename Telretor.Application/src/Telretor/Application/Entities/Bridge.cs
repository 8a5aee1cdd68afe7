/*
 * A poolable room piece whose OnCreate sets its X scale to 0.2 after the base setup has run.
 */
using Telretor.Entities;
using Telretor;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Bridge : RoomObject, IPoolable
    {

        protected override void OnCreate()
        {
            base.OnCreate();

            float scale = 0.2f;
            this.SetScaleX(scale);
        }
    }
}
