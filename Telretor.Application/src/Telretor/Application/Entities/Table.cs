/*
 * A poolable room object type that adds no behaviour.
 */
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Table : RoomObject, IPoolable
    {
    }
}
