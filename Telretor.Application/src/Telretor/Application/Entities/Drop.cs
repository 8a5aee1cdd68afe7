/*
 * A poolable ink pickup whose OnCreate sets scale 1 and enables its BoxCollider; it zeroes the Y
 * rotation of the child node, not of the drop itself.
 */
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Drop : Pickup, IPoolable
    {

        public Node inkNode;
        public Node child;

        protected override void OnCreate()
        {
            base.OnCreate();

            this.SetScale(1f);
            GetComponent<BoxCollider>().enabled = true;
            child.SetRotationY(0);
        }
    }
}
