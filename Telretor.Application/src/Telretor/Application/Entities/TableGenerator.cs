/*
 * Builds the ground track as Ground blocks placed 10 units apart in Z starting at -10, with Floor
 * tiles every 100 units at Y -13.1 beneath them. Blocks added with addToList are also recorded in
 * planeList and planes, and they move maxZ to their own Z, which ItemGenerator uses as its
 * placement limit. LoadLevel rebuilds the ground, then runs PointGenerator, RoomGenerator and
 * ItemGenerator in that order. Ground colliders are disabled on Game and Reset and enabled on
 * Lose. CheckVisibility culls blocks and floors behind PointGenerator.prevPoint, appends two
 * blocks and tops up the floor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Telretor.Application.Managers;
using Telretor.Application.Entities;
using Telretor;

namespace Telretor.Application.Entities
{
    public class PlaneInfo
    {
        public PlaneType type;
        public bool bridgeConnected;
        public List<Node> points;
        public Vector3 position;
        public Vector3 secondBlockPos;
        public float scale;
        public float scaleSecond;
    }

    public static class TableGenerator
    {
        /// <summary>
        /// Every Ground and Floor spawned here, used for culling and for CheckIfOnGround.
        /// </summary>
        private static List<Node> items = new List<Node>();
        public static List<PlaneInfo> planeList = new List<PlaneInfo>();
        /// <summary>
        /// Only the Ground blocks, whose BoxColliders the game events switch on and off.
        /// </summary>
        public static List<Node> groundElements = new List<Node>();
        public static List<Vector3> planes = new List<Vector3>();

        public static float currentZ = -10;
        private static float startZ = -10;
        /// <summary>
        /// The Z of the last recorded block; Clear resets it to 0.
        /// </summary>
        public static float maxZ = 0;
        private static int count = 0;
        public static float floorDistance = 100;
        private static float floorY = -13.1f;
        private static float curFloorZ = 0;

        private static Action _Reset;
        private static System.Action _Lose;
        private static System.Action _Game;

        public static void Initialize()
        {
            // Each delegate is created once and kept, but every call still adds another
            // subscription to each event.
            if(_Reset == null){_Reset = OnReset;}
            EventsManager.Reset += _Reset;
            if (_Lose == null) { _Lose = OnLose; }
            EventsManager.Lose += _Lose;
            if(_Game == null) { _Game = OnGame; }
            EventsManager.Game += _Game;
        }

        static bool IsWorldExists()
        {
            return planeList != null && planeList.Count > 0;
        }

        static void OnGame()
        {
            DisableColliders();
        }

        static void OnLose()
        {
            EnableColliders();
        }

        public static void LoadLevel()
        {
            // ItemGenerator reads maxZ, so the ground must be built before it.
            SpawnInit();
            PointGenerator.Spawn();
            RoomGenerator.Spawn();
            ItemGenerator.Spawn();
        }

        static void SpawnInit()
        {
            Clear();

            currentZ = startZ;

            StartGeneration();
        }

        static void Clear()
        {
            maxZ = 0;
            count = items.Count;
            PoolsManager.GetPool<Ground>().Clear();
            PoolsManager.GetPool<Floor>().Clear();
            items.Clear();
            groundElements.Clear();
            planeList.Clear();
        }

        public static void StartGeneration()
        {
            curFloorZ = 0;
            // Creates 19 blocks at Z -10 to 170; the first two are not recorded, so planeList
            // covers Z 10 to 170 and maxZ ends at 170.
            for (int i = 0; i < 18 + 1; i++)
            {
                if (i == 0 || i == 1)
                {
                    GenerateSingleBlock(false);
                }
                else
                {
                    GenerateSingleBlock();
                }
            }

            // Floor tiles reach 4 floor lengths past the last block: 170 + 400 = 570 gives 5 tiles
            // at Z 0 to 400, leaving curFloorZ at 500. This needs at least one recorded block.
            float floorEndZ = planeList[planeList.Count - 1].position.z + 4 * floorDistance;
            int count = (int)(floorEndZ / floorDistance);
            for (int i = 0; i < count; i++)
            {
                var floor = PoolsManager.GetPool<Floor>().Create();
                Vector3 vect = new Vector3(0, floorY, curFloorZ);
                floor.SetPosition(vect);
                curFloorZ += floorDistance;
                items.Add(floor);

            }
        }

        static void SpawnFloor()
        {
            // Adds tiles until curFloorZ is at least maxZ + 200; for example, maxZ 190 needs 390,
            // which 500 already meets.
            if (maxZ + 2 * floorDistance > curFloorZ)
            {
                while (maxZ + 2 * floorDistance > curFloorZ)
                {
                    var floor = PoolsManager.GetPool<Floor>().Create();
                    Vector3 vect = new Vector3(0, floorY, curFloorZ);
                    floor.SetPosition(vect);
                    curFloorZ += floorDistance;
                    items.Add(floor);
                }
            }
        }

        public static void SpawnNextPlane()
        {
            GenerateSingleBlock();
        }

        public static void SpawnAdditionalPlanes()
        {
            int planeCount = 4;
            for (int x = 0; x < planeCount; x++)
            {
                GenerateSingleBlock();
            }
        }

        /// <summary>
        /// Places one Ground at currentZ and moves currentZ 10 forward. With addToList false, the
        /// block is still culled and has its collider toggled, but it is not recorded as a plane
        /// and does not move maxZ.
        /// </summary>
        public static void GenerateSingleBlock(bool addToList = true)
        {
            float y = 0f;
            float floorOffset = 10;

            float x = 0f;

            var item = PoolsManager.GetPool<Ground>().Create();
            item.SetPosition(x, y, currentZ);
            items.Add(item);
            groundElements.Add(item);

            if (addToList)
            {
                planes.Add(item.GetPosition());
                planeList.Add(new PlaneInfo()
                {
                    type = PlaneType.PLANE,
                    points = new List<Node>(),
                    bridgeConnected = false,
                    position = item.GetPosition(),
                    scale = 0
                });

                Vector3 pos = item.GetPosition();
                maxZ = pos.z;

                // index is the new count, so index - 2 is the previous plane; a plane added right
                // after a BRIDGE is marked bridgeConnected.
                int index = planeList.Count;
                if (index > 1 && planeList[index - 2].type == PlaneType.BRIDGE)
                {
                    planeList[index - 1].bridgeConnected = true;
                }
            }

            currentZ += floorOffset;
        }

        public static void CheckVisibility()
        {
            // Emptied here, so after this call planeList holds only the two blocks added below.
            planeList.Clear();

            float offset = 20.0f;

            float destroyDist = PointGenerator.prevPoint.z - offset;
            count = items.Count;
            float pos = 0;
            // od tyłu sprawdzanie ile zostało (usuwanie przód, tym samym szybsze)
            for (int i = count - 1; i >= 0; i--)
            {
                pos = items[i].GetPositionZ();
                if (destroyDist > pos)
                {
                    items[i].Destroy(true);
                    // Removing from groundElements before RemoveAt works because items[i] still
                    // refers to the destroyed node at that point.
                    groundElements.Remove(items[i]);
                    items.RemoveAt(i);
                }
            }

            // Two new blocks per call move maxZ forward, which SpawnFloor then reads to decide
            // whether more tiles are needed.
            GenerateSingleBlock();
            GenerateSingleBlock();

            SpawnFloor();
        }


        public static void OnReset()
        {
            // Colliders are disabled after the reload so that the newly spawned ground blocks are
            // included.
            LoadLevel();
            DisableColliders();
        }

        public static void EnableColliders()
        {
            foreach (Node ground in groundElements)
            {
                ground.GetComponent<BoxCollider>().enabled = true;
            }
        }

        public static void DisableColliders()
        {
            foreach (Node ground in groundElements)
            {
                ground.GetComponent<BoxCollider>().enabled = false;
            }
        }

        /// <summary>
        /// Tests the full 3D point against the renderer bounds of every tracked item, floors
        /// included; each item needs a Renderer.
        /// </summary>
        public static bool CheckIfOnGround(Vector3 marker)
        {
            foreach (Node plane in items)
            {
                if (plane.GetComponent<Renderer>().bounds.Contains(marker))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores height and tests X and Z against each ground block's renderer footprint;
        /// Rect.Contains includes the lower edges and excludes the upper ones.
        /// </summary>
        public static bool IsWithinPlanes(Vector3 position)
        {
            for (int i = 0; i < groundElements.Count; i++)
            {
                var bounds = groundElements[i].GetComponent<Renderer>().bounds;
                Rect rect = new Rect(bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z);
                if (rect.Contains(new Vector2(position.x, position.z)))
                {
                    return true;
                }
            }

            return false;
        }

    }
}
