/*
 * A poolable room object that TableGenerator uses as one ground block of the track.
 */
using Telretor;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Ground : RoomObject, IPoolable
    {
    }
}
