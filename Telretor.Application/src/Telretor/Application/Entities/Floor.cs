/*
 * A poolable room object that TableGenerator lays down as floor tiles.
 */
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Floor : RoomObject, IPoolable
    {
    }
}
