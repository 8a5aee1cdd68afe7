/*
 * The base for table obstacles; creation re-enables the root Collider after the base setup.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Obstacle : TableObject
    {
        protected override void OnCreate()
        {
            base.OnCreate();

            GetComponent<Collider>().enabled = true;
        }
    }
}
