/*
 * Draws a polyline through a list of points using the LineRenderer cached in Awake, so
 * InitLineRenderer must not be called before Awake has run.
 */
using Telretor;
using Telretor.Application.Managers;
using Telretor.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class BezierRender : Element, IPoolable
    {
        LineRenderer line;

        protected override void Awake()
        {
            base.Awake();
            line = GetComponent<LineRenderer>();
        }

        public void InitLineRenderer(List<Vector3> points)
        {
            // The count is set before SetPositions so that the renderer holds exactly the points
            // passed in.
            line.positionCount = points.Count;
            line.SetPositions(points.ToArray());
        }
    }
}
