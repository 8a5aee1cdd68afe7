/*
 * The base for collectable table objects; creation re-enables the root Collider after the base
 * setup.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Pickup :  TableObject
    {
       protected override void OnCreate()
        {
            base.OnCreate();

            GetComponent<Collider>().enabled = true;
        }
    }
}
