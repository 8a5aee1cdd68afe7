/*
 * Builds the path the marker follows. Invisible Point nodes are placed every pointsFrequency units
 * along z at x 0, and each pair of neighbours is joined by a cubic Bezier S-curve. Its samples go
 * to LinesManager for drawing and to pointList for hit tests. Spawn resets everything and lays out
 * the first nine points plus the finish line. After that, each PointCollected event advances
 * pointsCollected, appends one point per plane TableGenerator has queued, and culls lines, items
 * and room pieces left behind the last collected point. All state is static and shared with the
 * other generators.
 */
using Telretor.Application.Managers;
using Telretor.Entities;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public static class PointGenerator
	{
        #region FIELDS

        public static int pointsToSpawn = 0;
        /// <summary>
        /// Each segment is sampled at linePointsCount + 1 positions (t from 0 to 1 inclusive), so
        /// 100 gives 101 samples.
        /// </summary>
        public static int linePointsCount = 100;
        private static float pointY = 0.02f;

        /// <summary>
        /// Samples of every live segment in spawn order; CheckOnLine searches it and
        /// CheckVisibility trims its front.
        /// </summary>
        public static List<Vector3> pointList = new List<Vector3>();

        /// <summary>
        /// Invisible Point nodes in z order; pointsCollected is the index of the next one to reach.
        /// </summary>
        public static List<Node> points = new List<Node>();
        private static List<Node> elements = new List<Node>();

        public static Vector3 firstPoint = Vector3.zero;
        /// <summary>
        /// Position of the most recently collected point; every culling pass measures distance back
        /// from this z.
        /// </summary>
        public static Vector3 prevPoint = Vector3.zero;
        public static Vector3 nextPoint = Vector3.zero;

        public static int pointsCollected = 0;
        public static int lastDropIndex = -1;
        /// <summary>
        /// z of the next point to spawn; Clear sets it to one pointsFrequency so the first point
        /// sits at that distance.
        /// </summary>
        private static float currentPointZ = 10.0f;

        /// <summary>
        /// Ping-pong index into allowedAmplitudes; Clear does not reset it, so a new run continues
        /// the sweep.
        /// </summary>
        private static int amplitudeIndex = 0;
        private static bool isAmplitudeIndexDecreasing = false;

        private static bool lastLineSide = false;

        #endregion FIELDS

        private static void GetTargetPoints()
		{
			// prevPoint must be set and pointsCollected advanced before the culls below, which all
			// measure from prevPoint.z.
			prevPoint = Node_Position.GetPosition(points[pointsCollected]);
			pointsCollected++;
			// Runs before SpawnNextPoint so that any planes it queues are turned into points in
			// the same step.
			TableGenerator.CheckVisibility();
			SpawnNextPoint();
			CheckVisibility();
			ItemGenerator.CheckVisibility();
			RoomGenerator.CheckVisibility();
		}

		public static void CheckVisibility()
		{
			// Lines go once their middle vertex is over 25 units behind the last collected point,
			// e.g. prevPoint.z 60 gives destroyZ 35, so a line centred at z 30 is destroyed.
			float distance = 25.0f;
			float destroyZ = prevPoint.z - distance;

			foreach (global::Line line in Managers.PoolsManager.GetPoolElements<global::Line>())
			{
				// Only lines currently taken from the pool are tested.
				if (line.states.create)
				{
					if (destroyZ > line.lineRenderer.GetPosition(line.lineRenderer.positionCount / 2).z)
					{
						line.Destroy(true);
					}
				}
			}

			// The oldest samples sit at the front because segments are always appended in z order.
			pointList.RemoveRange(0, linePointsCount);
		}

		public static Vector3 GetNextPoint()
		{
			// Throws once every spawned point has been collected, since pointsCollected then
			// equals points.Count.
			return Node_Position.GetPosition(points[pointsCollected]);
		}

        public static void Initialize()
		{
			// Each call adds another subscription, so calling it twice would advance two points
			// per event.
			EventsManager.PointCollected += OnPointCollected;
		}

        private static void OnPointCollected()
        {
			GetTargetPoints();
		}

		public static void Spawn()
		{
			Clear();
			SpawnPoints();

			#region Spawn first level trigger

			// The finish line sits the current level's distance beyond the first point; levels is
			// indexed by currentLevel - 1, so currentLevel counts from 1.
			firstPoint = Node_Position.GetPosition(points[0]);
			Node_Position.SetPosition(
				PoolsManager.CreateElement<FinishLine>(),
				0.0f,
				0.03f,
				firstPoint.z + LevelsManager.structure.levels[LevelsManager.currentLevel - 1].distance
			);

			#endregion
		}

		private static void Clear()
		{
			foreach (Node element in elements)
			{
				element.Destroy(true);
			}

			foreach (Node point in points)
			{
				point.Destroy(true);
			}

			// The first spawned point then sits at z = pointsFrequency, e.g. 10, 20, 30, ... for a
			// frequency of 10.
			currentPointZ = SettingsManager.application.pointsFrequency;
			points.Clear();
			pointList.Clear();
			pointsCollected = 0;
			prevPoint = Vector3.zero;
			nextPoint = Vector3.zero;
			LinesManager.Clear();
			PoolsManager.GetPool<Point>().Clear();
			PoolsManager.GetPool<FinishLine>().Clear();
		}

		/// <summary>
		/// True when some sample at or ahead of z lies inside an open square of ±1.5 in x and z
		/// around the query; e.g. sample (0.5, 10) matches query (1.8, 9.6). An empty list gives
		/// false.
		/// </summary>
		public static bool CheckOnLine(float x, float z)
		{
			float distToPoint = 1.5f;
			for (int i = 0; i < pointList.Count; i++)
			{
				Vector3 point = pointList[i];
				if (point.z < z)
					continue;

				float left = point.x - distToPoint;
				float right = point.x + distToPoint;
				float top = point.z + distToPoint;
				float bot = point.z - distToPoint;

				if (x > left && x < right && z > bot && z < top)
				{
					return true;
				}
			}

			return false;
		}

		private static void SpawnPoint(float z)
		{
			Node point = PoolsManager.GetPool<Point>().Create();
			Vector3 pos = new Vector3(0.0f, pointY, z);
			// Points only anchor the curve, so their renderer is hidden.
			point.GetComponent<Renderer>().enabled = false;

			Node_Position.SetPosition(point, pos);

			points.Add(point);
		}

		public static void SpawnPoints()
		{
			// Nine points give eight Bezier segments in the next loop.
			for (int i = 0, count = 9; i < count; i++)
			{
				SpawnPoint(currentPointZ);
				currentPointZ += SettingsManager.application.pointsFrequency;
			}

			// Discards planes queued before this layout, so SpawnNextPoint only counts planes
			// queued afterward.
			TableGenerator.planes.Clear();

			for (int i = 1, count = points.Count; i < count; i++)
			{
				CreateBezierLine(
					ref pointList,
					linePointsCount,
					Node_Position.GetPosition(points[i - 1]),
					Node_Position.GetPosition(points[i])
				);
			}

			// Only the samples built here are lowered to y 0.01.
			for (int i = 0; i < pointList.Count; i++)
			{
				Vector3 tmp = pointList[i];
				tmp.y = 0.01f;
				pointList[i] = tmp;
			}
		}

		public static void SpawnNextPoint()
		{
			// Adds one point and one segment per queued plane, each joined to the point before it;
			// with no queued planes nothing is spawned.
			for (int i = 0, count = TableGenerator.planes.Count; i < count; i++)
			{
				SpawnPoint(currentPointZ);
				currentPointZ += SettingsManager.application.pointsFrequency;
				var localPointCount = points.Count;
				CreateBezierLine(
					ref pointList,
					linePointsCount,
					Node_Position.GetPosition(points[localPointCount - 2]),
					Node_Position.GetPosition(points[localPointCount - 1])
				);
			}

			TableGenerator.planes.Clear();
		}

        /// <summary>
        /// Both control points sit at the segment midpoint pushed the same amplitude to opposite
        /// sides, so the curve is an S through the midpoint: at t 0.5, (start + 3(mid + a) + 3(mid
        /// - a) + end) / 8 equals mid.
        /// </summary>
        private static void CreateBezierLine(ref List<Vector3> pointsList, int pointsCount,
	        Vector3 startPoint, Vector3 endPoint)
        {

			float amplitudeLeft = 0.0f;
			float amplitudeRight = 0.0f;

			Vector3 dir = endPoint - startPoint;
            Debug.DrawRay(startPoint, dir, Color.cyan, 500);

			Vector3 mid = Vector3.Lerp(startPoint, endPoint, 0.5f);
			// For a segment running along +z this perpendicular is -x, so the first control point
			// bends toward negative x.
			Vector3 perpendicular = Vector3.Cross(dir.normalized, Vector3.up);

			var maxAmplitudeIndex = SettingsManager.application.allowedAmplitudes.Length-1;

			// Sweeps the index up to the last amplitude and back down; with three amplitudes,
			// successive segments use indices 1, 2, 1, 0, 1, 2, ... The clamp holds a one-entry
			// array at index 0.
			if(amplitudeIndex == maxAmplitudeIndex && !isAmplitudeIndexDecreasing)
            {
				isAmplitudeIndexDecreasing = true;
			}else if(amplitudeIndex == 0 && isAmplitudeIndexDecreasing)
            {
				isAmplitudeIndexDecreasing = false;
            }

			if (isAmplitudeIndexDecreasing)
				amplitudeIndex--;
			else
				amplitudeIndex++;

			amplitudeIndex = Mathf.Clamp(amplitudeIndex, 0, maxAmplitudeIndex);

			float amplitude = SettingsManager.application.allowedAmplitudes[amplitudeIndex];

			amplitudeLeft = amplitude;
			amplitudeRight = amplitude;

			Debug.DrawRay(mid, perpendicular * amplitudeRight, Color.yellow, 500);
			Debug.DrawRay(mid, perpendicular * -amplitudeLeft, Color.yellow, 500);

			var p1 = mid + perpendicular * amplitudeRight;
			var p2 = mid + perpendicular * -amplitudeLeft;
			var pk = Vector3.zero;

			List<Vector3> positions = new List<Vector3>();

			// Each sample also goes into pointsList for hit tests, while the local list becomes
			// one drawn line.
			for (int i = 0; i <= pointsCount; i++)
			{
				var t = i / (float)pointsCount;
				pk = CalculateCubicPoint(t, startPoint, p1, p2, endPoint);
				positions.Add(pk);
				pointsList.Add(pk);
			}

			LinesManager.Build(positions);
        }

		/// <summary>
		/// Builds pointCount samples: the exact start and end plus interior points at t = i /
		/// pointCount, with control points 1 unit off to sides that swap on every call, at a
		/// quarter and a half of the z span.
		/// </summary>
		private static void FillPointList(ref List<Vector3> pointList, int pointCount, Vector3 pointStart, Vector3 pointEnd, bool isBridgePoint = false)
        {
			var p0 = pointEnd;
			var p3 = pointStart;

			var dist = (pointEnd.z - pointStart.z) / 4;

			float midRightX = 1;
			float midLeftX = 1;

			if (isBridgePoint)
            {
				midLeftX = midRightX;
            }

			Vector3 p1 = new Vector3();
			Vector3 p2 = new Vector3();

			if (lastLineSide)
			{
				p1 = new Vector3(p3.x - midRightX, p3.y, p3.z + 2 * dist);
				p2 = new Vector3(p3.x + midLeftX, p3.y, p3.z + 1 * dist);
			}
			else
			{
				p1 = new Vector3(p3.x + midLeftX, p3.y, p3.z + 2 * dist);
				p2 = new Vector3(p3.x - midRightX, p3.y, p3.z + 1 * dist);
			}

			lastLineSide = !lastLineSide;

			List<Vector3> positions = new List<Vector3>();
			positions.Add(pointStart);
			pointList.Add(pointStart);
			for (int i = 1; i < pointCount - 1; i++)
			{
				var t = i / (float)pointCount;
				positions.Add(CalculateCubicPoint(t, p3, p1, p2, p0));
				pointList.Add(CalculateCubicPoint(t, p3, p1, p2, p0));
			}
			pointList.Add(pointEnd);

			positions.Add(pointEnd);
			LinesManager.Build(positions);
		}

        /// <summary>
        /// Cubic Bezier in Bernstein form: returns p0 at t 0, p3 at t 1, and (p0 + 3 p1 + 3 p2 +
        /// p3) / 8 at t 0.5.
        /// </summary>
        private static Vector3 CalculateCubicPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
			var u = (1 - t);
			var tt = t * t;
			var uu = u * u;
			var uuu = uu * u;
			var ttt = tt * t;

			var p = uuu * p0;
			p += 3 * uu * t * p1;
			p += 3 * u * tt * p2;
			p += ttt * p3;

			return p;
		}
	}
}
