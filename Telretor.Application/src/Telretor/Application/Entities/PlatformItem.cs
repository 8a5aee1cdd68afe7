/*
 * Defines a plane-or-bridge kind and a bridge's start, end and X scale.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public enum PlaneType { PLANE, BRIDGE }
    public struct BridgePoint
    {
        public Vector3 bridgeStart;
        public Vector3 bridgeEnd;
        public float bridgeXScale;
    }
}
