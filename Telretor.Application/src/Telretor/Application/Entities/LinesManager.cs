/*
 * Turns a list of points into a dashed line made of pooled gray LineRenderer pieces. It alternates
 * a dash of about dashLineDistance with a short gap, stopping at the level's finish Z or when the
 * points run out. The last drawn dash is remembered, so a later Build resumes after its final Z.
 * Clear forgets that dash and empties the pool.
 */
using System;
using System.Collections.Generic;
using Telretor.Application.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public static class LinesManager
    {
        private static GameObject lineRendererPrefab;
        /// <summary>
        /// Target gap between dashes; a gap stops growing once its next segment would take it past
        /// this value minus 0.1.
        /// </summary>
        public static float dashSpaceDistance = 0.4f;
        /// <summary>
        /// Path length a dash must reach before it is drawn; a dash that cannot reach it before the
        /// points end is not drawn at all.
        /// </summary>
        public static float dashLineDistance = 1.3f;
        private static LineRenderer previousDashLine;

        public static void Initialize(GameObject lineRendererPrefab)
        {
            LinesManager.lineRendererPrefab = lineRendererPrefab;
            EventsManager.PlayerStartedPerfectMode += OnPlayerStartedPerfectMode;
            EventsManager.PlayerBrokePerfectMode += OnPlayerBrokePerfectMode;
        }

        private static void OnPlayerStartedPerfectMode()
        {
        }

        private static void OnPlayerBrokePerfectMode()
        {
        }

        /// <summary>
        /// Resets every pooled line, drawn or not, to gray and frees it from the marker.
        /// </summary>
        public static void SetDefaultColors()
        {
            var elements = PoolsManager.GetPoolElements<global::Line>();
            foreach (var element in elements)
            {
                element.isUsedByMarker = false;
                element.lineRenderer.startColor = element.lineRenderer.endColor = Color.gray;
            }
        }

        public static void Clear()
        {
            previousDashLine = null;

            PoolsManager.GetPool<Line>().Clear();
        }

        private static void BuildLineRenderer(List<Vector3> points)
        {
            // Resume at the first point whose Z lies beyond the previous dash's last point; if no
            // point lies beyond it, the scan leaves startingPoint at 0.
            int startingPoint = 0;
            if (previousDashLine != null)
            {
                Vector3 lastDashLinePoint =
                    previousDashLine.GetPosition(previousDashLine.positionCount - 1);
                for (int p = 0; p < points.Count; p++)
                {
                    Vector3 point = points[p];
                    if (point.z > lastDashLinePoint.z)
                    {
                        startingPoint = p;
                        break;
                    }
                }
            }

            bool outOfPoints = false;
            int lastIndex = 0;
            int j = 0;
            for (int i = startingPoint; i < points.Count; i++)
            {
                lastIndex = i;
                List<Vector3> chunk = new List<Vector3>();
                float currentDistance = 0f;
                float currentSpaceDistance = 0f;

                var point = points[i];

                // A point past the current level's finish Z ends the whole build, not just the
                // current dash.
                if (point.z > LevelsManager.GetFinishZPoint())
                {
                    return;
                }

                if (i >= points.Count)  break;

                // Worked example with points 0.5 apart and i = 10: the distance grows to 0.5, 1.0
                // and 1.5, so points 10 to 12 go into the chunk and lastIndex ends at 13.
                while (currentDistance < dashLineDistance)
                {
                    if (lastIndex + 1 >= points.Count)
                    {
                        outOfPoints = true;
                        break;
                    }

                    currentDistance += (points[lastIndex] - points[lastIndex + 1]).magnitude;
                    chunk.Add(points[lastIndex]);
                    lastIndex++;
                }

                if (outOfPoints) break;

                BuildLineRendererLine(chunk);

                j = lastIndex;

                // Continuing the example, the first gap segment of 0.5 already exceeds 0.4 - 0.1,
                // so the gap adds nothing and j stays at 13.
                while (currentSpaceDistance < dashSpaceDistance)
                {
                    if (j + 1 >= points.Count)
                    {
                        outOfPoints = true;
                        break;
                    }

                    float mag = (points[j] - points[j + 1]).magnitude;

                    if (mag + currentSpaceDistance > dashSpaceDistance - 0.1f)
                    {
                        break;
                    }
                    
                    currentSpaceDistance += mag;
                    j++;
                }

                // Jumping i to j lets the for loop's increment start the next dash one point
                // later, at 14 in the example.
                i = j;
                if (outOfPoints) break;
            }
        }

        public static void Build(List<Vector3> points)
        {
            BuildLineRenderer(points);
        }

        private static Line BuildLineRendererLine(List<Vector3> points)
        {
            global::Line linePoolElement = PoolsManager.CreateElement<global::Line>();
            LineRenderer lineRenderer = linePoolElement.lineRenderer;
            lineRenderer.positionCount = 0;
            lineRenderer.numCapVertices = 4;
            lineRenderer.startColor = lineRenderer.endColor = Color.gray;
            lineRenderer.positionCount = points.Count;
            lineRenderer.SetPositions(points.ToArray());
            lineRenderer.alignment = LineAlignment.TransformZ;
            lineRenderer.transform.eulerAngles = new Vector3(90f, 0, 0f);
            previousDashLine = lineRenderer;
            linePoolElement.lastPointPositionZ =
                lineRenderer.GetPosition(lineRenderer.positionCount - 1).z;
            return lineRenderer.GetComponent<Line>();
        }
    }
}
