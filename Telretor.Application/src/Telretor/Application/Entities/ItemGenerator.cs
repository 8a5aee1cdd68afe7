/*
 * Scatters pickups (ink drops, coins) and obstacles (lego bricks, dice, cups) along the line held
 * in PointGenerator.pointList. Each kind has its own Z cursor and fills forward until the cursor
 * reaches TableGenerator.maxZ or a margin before the finish point. Spawn empties every TableObject
 * pool and zeroes the cursors, then SpawnObstacles runs drops, coins, lego and cups in that order.
 * Coins, lego and cups check against everything placed before them, so later kinds move aside for
 * earlier ones. The cursors are static and survive between calls, so CheckVisibility can cull old
 * items and call SpawnObstacles to extend each kind from where it stopped.
 */
using Telretor.Application.Managers;
using System.Collections.Generic;
using UnityEngine;
using Telretor;
using Telretor.Application.Entities;
using System;

namespace Telretor.Application.Entities
{
    public class RoomItem
    {
        public Vector3 position;
        public float width;
    }
    public static class ItemGenerator
    {
        private static List<Node> elements = new List<Node>();
        private static List<RoomItem> roomItems = new List<RoomItem>();

        /// <summary>
        /// Each Z cursor marks where the next item of its kind goes and only moves forward; zero
        /// means it has not been seeded, so the next generator call picks a random start.
        /// </summary>
        private static float currentDropZ = 0;
        private static Vector3 lastDropPosition = Vector3.zero;

        private static float currentCointZ = 0;
        private static bool spawnLeft = false;

        private static float currentLegoZ = 0;
        /// <summary>
        /// The side GetLegoPosition pushes the next obstacle toward while clearing collisions.
        /// </summary>
        private static bool spawnLegoLeft = false;

        private static float currentCupZ = 0;
        private static bool spawnCupLeft = false;
        /// <summary>
        /// The sides of the last two cups (true is left), which GetCupPosition uses to correct the
        /// side it picks at random.
        /// </summary>
        private static List<bool> cupsLeftSide = new List<bool>();

        /// <summary>
        /// Independent per-side cursors for GeneratePins.
        /// </summary>
        private static float leftZ = 0;
        private static float rightZ = 0;

        public static void Initialize()
        {

        }

        public static void Spawn()
        {
            // Clear must run first: it returns pooled items and zeroes the cursors, so each
            // generator seeds a fresh random start.
            Clear();
            SpawnObstacles();
        }

        static void Clear()
        {
            foreach (var pool in PoolsManager.GetPools<TableObject>())
            {
                pool.Clear();
            }

            elements.Clear();
            roomItems.Clear();

            // The cursors return to zero, but spawnLegoLeft, spawnLeft and cupsLeftSide are kept,
            // so side alternation carries over into the next layout.
            leftZ = 0;
            rightZ = 0;
            currentLegoZ = 0;
            currentCointZ = 0;
            currentDropZ = 0;
            currentCupZ = 0;

            lastDropPosition = Vector3.zero;
        }

        static void SpawnObstacles()
        {
            // The order matters: drops avoid only the line, while each later kind also avoids the
            // elements already placed.
            GenerateDrops();
            GenerateCoins();
            GenerateLego();
            GenerateCups();
        }

        static void GenerateDrops()
        {
            // Seeds the first drop at a Z of 22 to 28, in steps of 1.
            if (currentDropZ == 0) { currentDropZ = RandomWithStep(22, 28, 1); }

            float lineOffset = 3f;
            float yPos = 0.5f;

            float planesTotalLength = TableGenerator.maxZ;

            float minDistance = 9f;
            float maxDistance = 15f;
            int rotatePerSec = 360;

            Vector3 position = Vector3.zero;

            float finZPoint = LevelsManager.GetFinishZPoint();

            // Stops at whichever comes first, the end of the recorded planes or the finish point.
            while (currentDropZ <= planesTotalLength && currentDropZ < finZPoint)
            {
                var drop = PoolsManager.GetPool<Drop>().Create();
                // Tints the renderer found at child 0, child 1 with the ink colour for
                // MarkerManager.Instance.randomMarker; the prefab must have that hierarchy or this
                // throws.
                drop.transform.GetChild(0).GetChild(1).GetComponent<Vertex>().SetColor(ColorsManager.GetInkColor(MarkerManager.Instance.randomMarker));

                // X follows the line at this Z plus an offset of -3 to 3 in whole steps. For
                // example, line X 1.5 with offset -2 gives -0.5. When no line point lies within 2
                // units of Z, the base is 0.
                float posX = GetLineXPosZ(currentDropZ) + RandomWithStep(-lineOffset, lineOffset, 1);
                position = new Vector3(posX, yPos, currentDropZ);
                drop.SetPosition(position);
                // Starts a looping rotation sequence on the drop before its final Z is settled.
                drop.Sequence(
                    drop.RotateBy(1, 0, rotatePerSec, 0),
                    drop.Loops()
                );
                // Slides the drop forward 1 unit at a time, keeping its X, until it no longer
                // touches the line.
                while (CheckCollisionWithLine(drop))
                {
                    currentDropZ += 1;

                    position = new Vector3(posX, yPos, currentDropZ);
                    drop.SetPosition(position);
                    // Within 3 units of the finish, the drop is discarded and drop generation ends
                    // for this call; the cursor is still advanced first.
                    if (currentDropZ > finZPoint - 3)
                    {
                        drop.Destroy(true);
                        currentDropZ += RandomWithStep(minDistance, maxDistance, 3);
                        return;
                    }
                }


                // The same finish guard, for a drop that needed no sliding.
                if (currentDropZ > finZPoint - 3)
                {
                    drop.Destroy(true);
                    currentDropZ += RandomWithStep(minDistance, maxDistance, 3);
                    return;
                }
                // The gap to the next drop is 9, 12 or 15 units.
                currentDropZ += RandomWithStep(minDistance, maxDistance, 3);
            }
        }

        static void GenerateCoins()
        {

            // Integer Random.Range excludes its upper bound, so the first group starts at Z 23 to
            // 29.
            if (currentCointZ == 0) { currentCointZ = UnityEngine.Random.Range(23, 30); }

            float choiceSpawnProb = .5f;
            float minDistance = 25.0f;
            float maxDistance = 40.0f;

            float offsetBetweenCoins = 2f;

            float yPos = 1f;
            float xOffset = 0f;

            float onLineProb = 0.1f;

            float planesTotalLength = TableGenerator.maxZ;

            int minCoins = 3;
            int maxCoins = 5;

            int rotatePerSec = 360;

            // This is drawn once per call, so every group placed in this call has the same size: 3
            // to 5 coins, with +1 because the integer upper bound is exclusive.
            int coinCount = UnityEngine.Random.Range(minCoins, maxCoins + 1);

            float finZPoint = LevelsManager.GetFinishZPoint();

            Vector3 position = Vector3.zero;

            // Coin groups stop 10 units before the finish.
            while (currentCointZ < planesTotalLength && currentCointZ < finZPoint - 10)
            {

                float sweep = 0;

                // In 10% of groups the X offset is anywhere in [-2, 2] around the centre;
                // otherwise it is 1 to 3 units to one side.
                if (UnityEngine.Random.value <= onLineProb)
                {
                    float range = 2;
                    xOffset = UnityEngine.Random.Range(-range, range);
                }
                else
                {
                    float min = 1.0f;
                    float max = 3.0f;
                    xOffset = UnityEngine.Random.Range(min, max);
                    // A random value at or above 0.5 flips the offset to the negative side, so
                    // each side has about even odds.
                    if (UnityEngine.Random.value >= choiceSpawnProb) { xOffset *= -1; }
                }

                // Coins in a group share X and sit 2 units apart in Z, because the cursor advances
                // per coin; a group of 4 spans 8 units.
                for (int i = 0; i < coinCount; i++)
                {
                    var coin = PoolsManager.CreateElement<Coin>();

                    float position_x = xOffset;

                    if (spawnLeft) { position_x -= sweep; }
                    else { position_x += sweep; }

                    position = new Vector3(position_x, yPos, currentCointZ);
                    coin.SetPosition(position);
                    // Slides the coin forward in 2-unit steps until it is clear of earlier
                    // elements; coins are not checked against the line.
                    while (CheckCollisionWithElements(coin))
                    {
                        currentCointZ += offsetBetweenCoins;
                        position = new Vector3(position_x, yPos, currentCointZ);
                        coin.SetPosition(position);

                        // Within 5 units of the finish, the coin is discarded and coin generation
                        // ends for this call.
                        if (currentCointZ > finZPoint - 5)
                        {
                            coin.Destroy(true);
                            return;
                        }
                    }

                    // The rotation starts only after the coin's final position has been settled.
                    coin.Sequence(
                        coin.RotateBy(1, 0, rotatePerSec, 0),
                        coin.Loops()
                    );

                    spawnLeft = !spawnLeft;
                    currentCointZ += offsetBetweenCoins;
                }

                // The gap between groups is 25 or 39: from 25 the next step of 14 gives 39, and 53
                // would exceed 40.
                currentCointZ += RandomWithStep(minDistance, maxDistance, 14);
            }
        }

        static void GenerateLego()
        {
            // The first obstacle starts at an integer Z of 25 to 34.
            if (currentLegoZ == 0) { currentLegoZ = UnityEngine.Random.Range(25, 35); }

            float offset = 0f;
            float minDistance = 10.0f;
            float maxDistance = 15.0f;

            int maxYaw = 360;

            int objPoolsCount = 3;

            float planesTotalLength = TableGenerator.maxZ;

            Vector3 position = new Vector3();

            // Obstacles stop 3 units before the finish.
            float finZPoint = LevelsManager.GetFinishZPoint() - 3;

            while (currentLegoZ <= planesTotalLength && currentLegoZ < finZPoint)
            {
                // Range(0, 3) yields 0, 1 or 2, which picks LegoBig, LegoSmall or Dice with equal
                // odds; each starts at X 0 and the cursor's Z.
                int type = UnityEngine.Random.Range(0, objPoolsCount);

                Node lego;
                switch (type)
                {
                    case 0:
                        lego = PoolsManager.GetPool<LegoBig>().Create();
                        position = new Vector3(0f, offset, currentLegoZ);
                        break;
                    case 1:
                        lego = PoolsManager.GetPool<LegoSmall>().Create();
                        position = new Vector3(0f, offset, currentLegoZ);
                        break;
                    case 2:
                        lego = PoolsManager.GetPool<Dice>().Create();
                        position = new Vector3(0f, offset, currentLegoZ);
                        break;

                    default:
                        lego = PoolsManager.GetPool<LegoBig>().Create();
                        position = new Vector3(0f, offset, currentLegoZ);
                        break;
                }
                // A random yaw from -100 to 360 in steps of 10 (47 values) is set before the
                // placement checks.
                lego.SetRotationY(RandomWithStep(-100f, maxYaw, 10));
                lego.SetPosition(position);

                // Snaps X to the line, then shifts the obstacle sideways until it is clear.
                GetLegoPosition(ref lego);
                // If it still collides after the sideways search, it slides forward 1 unit at a
                // time, keeping its X.
                while (CheckCollisionWithElements(lego) || CheckCollisionWithLine(lego))
                {
                    currentLegoZ++;
                    position = new Vector3(lego.GetPositionX(), offset, currentLegoZ);
                    lego.SetPosition(position);

                    if (currentLegoZ > finZPoint)
                    {
                        lego.Destroy(true);
                        break;
                    }
                }

                // Past the limit, the obstacle is removed and lego generation ends for this call.
                if (currentLegoZ > finZPoint)
                {
                    lego.Destroy(true);
                    break;
                }

                // Float Random.Range is inclusive, so the gap is any value from 10 to 15.
                currentLegoZ += UnityEngine.Random.Range(minDistance, maxDistance);
            }
        }

        static void GenerateCups()
        {
            float offset = 0;
            float minDistance = 30f;
            float maxDistance = 50;

            float planesTotalLength = TableGenerator.maxZ;
            Vector3 position = new Vector3();

            // finZPoint is the finish minus 3, and the checks below subtract another 3, so cups
            // end 6 units before the finish.
            float finZPoint = LevelsManager.GetFinishZPoint() - 3;

            // Both the first cup's Z and each later gap are drawn from 30 to 50.
            if (currentCupZ == 0) { currentCupZ = UnityEngine.Random.Range(minDistance, maxDistance); }

            while (currentCupZ < planesTotalLength && currentCupZ < finZPoint)
            {
                Node cup = PoolsManager.GetPool<Cup>().Create();

                // GetCupPosition overwrites the X of -100 with the line's X near this Z.
                position = new Vector3(-100, offset, currentCupZ);
                cup.SetPosition(position);

                GetCupPosition(ref cup);
                position = cup.GetPosition();
                // If X ends up exactly 0, for example when there are no line points and the
                // nearest point stays at the origin, the cup is discarded and the cursor jumps by
                // 30.
                if (cup.GetPositionX() != 0)
                {
                    // Slides the cup forward 1 unit at a time, moving the cursor with it, until it
                    // is clear of both elements and the line.
                    while (CheckCollisionWithElements(cup) || CheckCollisionWithLine(cup))
                    {
                        float posZ = cup.GetPositionZ() + 1;
                        position.z = posZ;
                        currentCupZ++;
                        cup.SetPosition(position);

                        if (posZ > finZPoint - 3)
                        {
                            cup.Destroy(true);
                            break;
                        }
                    }
                }
                else
                {
                    cup.Destroy(true);
                    currentCupZ += minDistance;
                }

                // Once the cursor is within 6 units of the finish, the current cup is removed and
                // cup generation ends.
                if (currentCupZ > finZPoint - 3)
                {
                    cup.Destroy(true);
                    break;
                }

                currentCupZ += UnityEngine.Random.Range(minDistance, maxDistance);
            }
        }

        /// <summary>
        /// Lines both sides of the track with pins placed 7 to 7.5 units out (negative X on the
        /// left), at a height of -0.37 to -0.15, with gaps of 30 to 50 and up to 10 degrees of tilt
        /// on X and Z. leftZ and rightZ advance independently up to maxZ.
        /// </summary>
        static void GeneratePins()
        {
            int planeCount = TableGenerator.planeList.Count;
            float planesTotalLength = TableGenerator.maxZ;

            float minDistance = 30f;
            float maxDistance = 50f;

            float minHorizontalOffset = 7f;
            float maxHorizontalOffset = 7.5f;

            float verticalOffsetMin = -.15f;
            float verticalOffsetMax = -.37f;
            float rotateEul = 10;
            while (leftZ < planesTotalLength)
            {
                float xOffset = -UnityEngine.Random.Range(minHorizontalOffset, maxHorizontalOffset);
                float distance = UnityEngine.Random.Range(minDistance, maxDistance);
                // Range takes (min, max), so verticalOffsetMax (-0.37) is correctly passed first
                // as the lower bound.
                float yOffset = UnityEngine.Random.Range(verticalOffsetMax, verticalOffsetMin);
                // The cursor advances before the pin is placed, so the first pin lies 30 to 50
                // units past the cursor.
                leftZ += distance;

                var pin = PoolsManager.GetPool<Pin>().Create();
                pin.SetPosition(xOffset, yOffset, leftZ);
                pin.SetRotationX(UnityEngine.Random.Range(-rotateEul, rotateEul));
                pin.SetRotationZ(UnityEngine.Random.Range(-rotateEul, rotateEul));
            }

            while (rightZ < planesTotalLength)
            {
                float xOffset = UnityEngine.Random.Range(minHorizontalOffset, maxHorizontalOffset);
                float distance = UnityEngine.Random.Range(minDistance, maxDistance);
                float yOffset = UnityEngine.Random.Range(verticalOffsetMax, verticalOffsetMin);
                rightZ += distance;

                var pin = PoolsManager.GetPool<Pin>().Create();
                pin.SetPosition(xOffset, yOffset, rightZ);
                pin.SetRotationX(UnityEngine.Random.Range(-rotateEul, rotateEul));
                pin.SetRotationZ(UnityEngine.Random.Range(-rotateEul, rotateEul));
            }
        }

        #region CUPS LOGIC

        /// <summary>
        /// Moves a cup to the line's X near its Z, picks its side and a yaw of 70 to 100 degrees
        /// (negated on the left), then steps it sideways until it no longer touches the line.
        /// </summary>
        static void GetCupPosition(ref Node cup)
        {
            float zError = 1;
            float minDist = 1f;
            float threshold = 6;
            float angle = 70;
            float angleMax = 100;
            float rotateDeg = UnityEngine.Random.Range(angle, angleMax);
            int sameSideCupsMax = 2;

            List<Vector3> points = PointGenerator.pointList;
            Vector3 cupPos = cup.GetPosition();

            Vector3 nearestPoint = Vector3.zero;
            // Takes the first point within 1 unit of the cup's Z; if none matches, the loop leaves
            // the last point, and if the list is empty, the origin.
            for (int i = 0; i < points.Count; i++)
            {
                nearestPoint = points[i];
                if (nearestPoint.z - zError < cupPos.z && nearestPoint.z + zError > cupPos.z)
                {
                    break;
                }
            }

            cupPos.x = nearestPoint.x;
            cup.SetPosition(cupPos);


            // The random side is corrected against history: after trimming, the list holds the
            // previous cup's final side and this pick, and if both match, this cup takes the other
            // side and the stored pick is overwritten. For example, previous left and pick left
            // give [true, true], so this cup goes right and the list becomes [true, false]. As a
            // result, every cup after the first lands opposite the one before.
            spawnCupLeft = UnityEngine.Random.value > 0.5f;
            cupsLeftSide.Add(spawnCupLeft);
            if (cupsLeftSide.Count > sameSideCupsMax)
            {
                cupsLeftSide.RemoveAt(0);
            }
            if (cupsLeftSide.Count == sameSideCupsMax)
            {
                if (cupsLeftSide[0] == true && cupsLeftSide[1] == true)
                {
                    spawnCupLeft = false;
                }
                else if (cupsLeftSide[0] == false && cupsLeftSide[1] == false)
                {
                    spawnCupLeft = true;
                }
                cupsLeftSide[1] = spawnCupLeft;
            }
            if (spawnCupLeft) { rotateDeg *= -1; }
            cup.SetRotationY(rotateDeg);

            // While the cup touches the line, it steps 1 unit outward on its side; past -6 on the
            // left or 6 on the right, it returns to the line's X one unit further in Z and tries
            // again.
            while (CheckCollisionWithLine(cup))
            {
                if (spawnCupLeft)
                {
                    cupPos.x -= minDist;
                    if (cupPos.x < -threshold)
                    {
                        cupPos.x = nearestPoint.x;
                        cupPos.z = cupPos.z + 1;
                    }
                }
                else
                {
                    cupPos.x += minDist;
                    if (cupPos.x > threshold)
                    {
                        cupPos.x = nearestPoint.x;
                        cupPos.z = cupPos.z + 1;
                    }
                }
                cup.SetPosition(cupPos);
            }
        }

        #endregion

        /// <summary>
        /// Snaps the obstacle to the X of the first line point within 1 unit of its Z (0.1 if there
        /// are no points, the last point if none match). It then steps 0.2 units toward
        /// spawnLegoLeft's side until clear of the line and elements. When |X| reaches 5, it
        /// returns to the line's X one unit further in Z.
        /// </summary>
        static void GetLegoPosition(ref Node lego)
        {
            float zError = 1;
            float minDist = 0.2f;
            float threshold = 5;
            List<Vector3> points = PointGenerator.pointList;
            Vector3 pos = lego.GetPosition();

            Vector3 nearestPoint = new Vector3(0.1f, 0, 0);

            for (int i = 0; i < points.Count; i++)
            {
                nearestPoint = points[i];
                if (nearestPoint.z - zError < pos.z && nearestPoint.z + zError > pos.z)
                {
                    break;
                }
            }

            pos.x = nearestPoint.x;
            lego.SetPosition(pos);

            while (CheckCollisionWithLine(lego) || CheckCollisionWithElements(lego))
            {
                if (spawnLegoLeft)
                {
                    pos.x -= minDist;
                }
                else
                {
                    pos.x += minDist;
                }
                lego.SetPosition(pos);

                if (Mathf.Abs(pos.x) >= threshold)
                {
                    pos.z = pos.z + 1;
                    pos.x = nearestPoint.x;
                    lego.SetPosition(pos);
                }
            }

            lego.SetPosition(pos);
            // Flipping here means successive obstacles are pushed to alternating sides.
            spawnLegoLeft = !spawnLegoLeft;
        }

        public static bool CheckCollisionWithLine(Node node)
        {
            Vector3 position = node.GetPosition();

            List<Vector3> points = PointGenerator.pointList;

            List<Vector3> nearestPoints = new List<Vector3>();
            // Collects points from 5 units behind the node up to the first point more than 5 units
            // ahead; the early break assumes pointList is ordered by rising Z.
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 point = points[i];

                if (point.z < position.z - 5) continue;

                nearestPoints.Add(point);

                if (point.z > position.z + 5) break;
            }

            var checkRenderer = node.GetComponent<Renderer>();

            // Falls back to the renderer at child 0, child 1, the same path GenerateDrops uses to
            // tint drops.
            if (checkRenderer == null)
                checkRenderer = node.transform.GetChild(0).GetChild(1).GetComponent<Renderer>();

            // Squares the footprint to the larger horizontal size; for example, size (2, 1, 4)
            // becomes a 4 x 1 x 4 box around the renderer centre, whichever horizontal axis is the
            // longer one.
            var bounds = new Bounds(checkRenderer.bounds.center, new Vector3(Math.Max(checkRenderer.bounds.size.x, checkRenderer.bounds.size.z), checkRenderer.bounds.size.y, Math.Max(checkRenderer.bounds.size.x, checkRenderer.bounds.size.z)));

            for (int i = 0; i < nearestPoints.Count; i++)
            {
                Vector3 point = nearestPoints[i];

                point.y = position.y;

                // Each line point is a 1-unit cube at the object's centre height, so only X and Z
                // distance decide a hit.
                var testbounds = new Bounds(new Vector3(point.x, bounds.center.y, point.z), new Vector3(1, 1, 1));

                // Returns on the first overlapping point.
                if (bounds.Intersects(testbounds)) { return true; }
            }

            return false;
        }

        static bool CheckCollisionWithElements(Node node)
        {
            var col = node.GetComponent<Collider>();
            // Both boxes are squared footprints padded by 1 and placed at the node's Y, so height
            // never separates them. For example, two 2-wide footprints become 3-wide boxes that
            // hit when their centres are within 3 units on both X and Z. The node needs a Collider
            // on its root.
            var nodeBounds = new Bounds(new Vector3(col.bounds.center.x, node.GetPosition().y, col.bounds.center.z), new Vector3(Math.Max(col.bounds.size.x, col.bounds.size.z) + 1, col.bounds.size.y, Math.Max(col.bounds.size.x, col.bounds.size.z) + 1));

            foreach (var element in PoolsManager.GetPoolsElements<TableObject>())
            {
                // Skips the node itself and any element whose states.create is false.
                if (element.Equals(node) || !element.states.create) continue;
                Collider check = element.GetComponent<Collider>();

                if (check == null)
                    check = element.transform.GetChild(1).GetComponent<Collider>();

                Bounds bounds = new Bounds(new Vector3(check.bounds.center.x, node.GetPosition().y, check.bounds.center.z), new Vector3(Math.Max(check.bounds.size.x, check.bounds.size.z) + 1, check.bounds.size.y, Math.Max(check.bounds.size.x, check.bounds.size.z) + 1));

                if (nodeBounds.Intersects(bounds) == true) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Returns the X of the first line point whose Z lies strictly within 2 units of z, or 0
        /// when there is none.
        /// </summary>
        static float GetLineXPosZ(float z)
        {
            List<Vector3> points = PointGenerator.pointList;
            float zError = 2;

            for (int i = 0; i < points.Count; i++)
            {
                Vector3 point = points[i];
                if (point.z - zError < z && point.z + zError > z)
                {
                    return point.x;
                }
            }

            return 0;
        }

        /// <summary>
        /// Builds min, min + step, and so on up to max, then returns one value at random; for
        /// example, (9, 15, 3) gives 9, 12 or 15. step must be positive and min no greater than
        /// max, or the loop never ends or the empty list is indexed and throws.
        /// </summary>
        static float RandomWithStep(float min, float max, float step)
        {
            List<float> values = new List<float>();
            while (min <= max)
            {
                values.Add(min);
                min += step;
            }
            return values[UnityEngine.Random.Range(0, values.Count)];
        }

        /// <summary>
        /// Destroys active table objects more than 20 units behind PointGenerator.prevPoint, then
        /// extends every kind from its saved cursor without clearing.
        /// </summary>
        public static void CheckVisibility()
        {
            float offset = 20.0f;

            float destroyDist = PointGenerator.prevPoint.z - offset;

            foreach (var element in PoolsManager.GetPoolsElements<TableObject>())
            {
                if (!element.states.create) continue;

                if (destroyDist > element.transform.position.z)
                {
                    element.Destroy(true);
                }

            }
            SpawnObstacles();
        }
    }
}
