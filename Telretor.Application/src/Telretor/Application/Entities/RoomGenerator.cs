/*
 * Decorates both sides of the path with random furniture and lines it with wall pairs. Each side
 * keeps its own z cursor and its own short history of recent picks, so the same kind of item is
 * not repeated right away on that side. Spawn clears and seeds three items per side, plus walls up
 * to 150 units past TableGenerator.maxZ. After that, CheckVisibility runs on each collected point:
 * it destroys pieces over 20 units behind the last collected point, replaces removed side
 * obstacles one side at a time, and always adds two more wall pairs.
 */
using Telretor.Application.Managers;
using Telretor.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public static class RoomGenerator
	{
        #region FIELDS
        /// <summary>
        /// Item z cursors per side; each placed item advances its side's cursor by its width plus
        /// padding.
        /// </summary>
        private static float currentZLeft = 0.0f;
        private static float currentZRight = 0.0f;
        private static float startZ = 0.0f;

        /// <summary>
        /// Recent picks per side, at most three, oldest first.
        /// </summary>
        private static List<RoomItems> leftItems = new List<RoomItems>();
		private static List<RoomItems> rightItems = new List<RoomItems>();

		/// <summary>
		/// Which side SpawnSingleSide fills next; flipped after every call.
		/// </summary>
		private static bool lastSideLeft = false;

		/// <summary>
		/// Every spawned item and wall, so Clear and CheckVisibility can destroy them.
		/// </summary>
		private static List<Node> roomElements = new List<Node>();

		/// <summary>
		/// z cursor for wall pairs, shared by both wall spawners.
		/// </summary>
		public static float currentZ = 0.0f;
        #endregion FIELDS

        public static void Initialize()
		{

		}

		public static void Spawn()
		{
			Clear();
			StartGeneration();
		}

		private static void Clear()
		{
			foreach (Node element in roomElements)
			{
				element.Destroy(true);
			}

			PoolsManager.GetPool<Lamp>().Clear();
			PoolsManager.GetPool<Shelf_1>().Clear();
			PoolsManager.GetPool<Shelf_2>().Clear();
			PoolsManager.GetPool<Shelf_3>().Clear();
			PoolsManager.GetPool<Shelf_4>().Clear();
			PoolsManager.GetPool<Shelf_5>().Clear();
			PoolsManager.GetPool<Wall>().Clear();

			// The left side starts 100 units further along than the right, so the two rows of
			// items are staggered.
			currentZLeft = startZ + 100;
			currentZRight = startZ;
			currentZ = 0;
			leftItems.Clear();
			rightItems.Clear();
			roomElements.Clear();
		}

		public static void StartGeneration()
		{
			for(int i = 0, count = 3; i < count; i++)
            {
				GenerateSingleElement();
			}
			SpawnWalls();
		}

		private static void GenerateSingleElement()
        {
			SpawnRandomItem(ref leftItems, ref currentZLeft, true);
			SpawnRandomItem(ref rightItems, ref currentZRight, false);
		}

		private static Node SpawnRandomItem(ref List<RoomItems> items, ref float curZ, bool left)
        {
			RoomItems[] roomItemsTypes = (RoomItems[])Enum.GetValues(typeof(RoomItems));

			List<RoomItems> roomItemsList = roomItemsTypes.ToList();

			// CHAIR is added a second time, giving it an extra chance in the draw.
			roomItemsList.Add(RoomItems.CHAIR);

			int maxRecentItems = 3;

			float shelfPadding = 130;
			float side = 20;

            // Each recent pick removes one occurrence from the candidates, so a recent CHAIR still
            // keeps its second entry; a pick found at index 0 is kept.
            foreach (RoomItems item in items)
            {
                if (roomItemsList.IndexOf(item) > 0)
                {
					roomItemsList.Remove(item);
				}
            }

			// Random.Range with int arguments excludes the upper bound, so any candidate index can
			// be drawn.
			RoomItems itemToAdd = roomItemsList[UnityEngine.Random.Range(0, roomItemsList.Count)];
            items.Add(itemToAdd);

			Node node;

			float shelfDistMultiplyer = 1;

            // Trims the history back to maxRecentItems after the new pick has been added.
            if (items.Count > maxRecentItems)
            {
				items.RemoveAt(0);
			}

			// Right-side items go to x +20 and left-side items to x -20.
			side = (!left ? 1 : -1) * side;

            switch (itemToAdd)
            {
                case RoomItems.CHAIR:
					float minChairRange = 90;
					float maxChairRange = 140;

					float minChairOffset = 16;
					float maxChairOffset = 20;

					Chair chair;

					node = PoolsManager.GetPool<Chair>().Create();
					chair = node.GetComponent<Chair>();

					// Chairs use a random offset of 16 to 20 units instead and turn 90 to 140
					// degrees, with the sign flipped between sides.
					side = (!left ? 1 : -1) * UnityEngine.Random.Range(minChairOffset, maxChairOffset);
					// Each item is centred half its width past the padding; e.g. a chair (width
					// 10) at curZ 0 is centred at z 135 and moves the cursor to 140.
					Node_Position.SetPosition(node, side, chair.y, curZ + chair.width / 2 + shelfPadding);
					Node_Rotation.SetRotationY(node, ((!left ? -1 : 1) * UnityEngine.Random.Range(minChairRange, maxChairRange)));

					curZ += chair.width + shelfPadding;
					roomElements.Add(chair);
					break;

				case RoomItems.LAMP:
					Lamp lamp;

					node = PoolsManager.GetPool<Lamp>().Create();
					lamp = node.GetComponent<Lamp>();

					Node_Position.SetPosition(node, side, lamp.y, curZ + lamp.width / 2 + shelfPadding);

					curZ += lamp.width + shelfPadding;
					roomElements.Add(lamp);
					break;

				case RoomItems.SHELF_1:
					float rotation = -90;
					Shelf_1 shelf_1;

					node = PoolsManager.GetPool<Shelf_1>().Create();
					shelf_1 = node.GetComponent<Shelf_1>();

					// Shelves turn -90 degrees on the right and +90 on the left.
					Node_Rotation.SetRotationY(node, (!left ? 1 : -1) * rotation);
					Node_Position.SetPosition(node, side, shelf_1.y, curZ + shelf_1.width / 2 + shelfPadding);
					
					curZ += shelf_1.width + shelfPadding * shelfDistMultiplyer;
					roomElements.Add(shelf_1);
					break;

				case RoomItems.SHELF_2:
					rotation = -90;
					Shelf_2 shelf_2;

					node = PoolsManager.GetPool<Shelf_2>().Create();
					shelf_2 = node.GetComponent<Shelf_2>();

					Node_Rotation.SetRotationY(node, (!left ? 1 : -1) * rotation);
					Node_Position.SetPosition(node, side, shelf_2.y, curZ + shelf_2.width / 2 + shelfPadding);

					curZ += shelf_2.width + shelfPadding * shelfDistMultiplyer;
					roomElements.Add(shelf_2);
					break;

				case RoomItems.SHELF_3:
					rotation = -90;
					Shelf_3 shelf_3;

					node = PoolsManager.GetPool<Shelf_3>().Create();
					shelf_3 = node.GetComponent<Shelf_3>();

					Node_Rotation.SetRotationY(node, (!left ? 1 : -1) * rotation);
					Node_Position.SetPosition(node, side, shelf_3.y, curZ + shelf_3.width / 2 + shelfPadding);

					curZ += shelf_3.width + shelfPadding * shelfDistMultiplyer;
					roomElements.Add(shelf_3);
					break;

				case RoomItems.SHELF_4:
					rotation = -90;
					Shelf_4 shelf_4;

					node = PoolsManager.GetPool<Shelf_4>().Create();
					shelf_4 = node.GetComponent<Shelf_4>();

					Node_Rotation.SetRotationY(node, (!left ? 1 : -1) * rotation);
					Node_Position.SetPosition(node, side, shelf_4.y, curZ + shelf_4.width / 2 + shelfPadding);

					curZ += shelf_4.width + shelfPadding * shelfDistMultiplyer;
					roomElements.Add(shelf_4);
					break;

				case RoomItems.SHELF_5:
				// Any other value falls back to a Shelf_5.
				default:
					rotation = -90;
					Shelf_5 shelf_5;

					node = PoolsManager.GetPool<Shelf_5>().Create();
					shelf_5 = node.GetComponent<Shelf_5>();

					Node_Rotation.SetRotationY(node, (!left ? 1 : -1) * rotation);
					Node_Position.SetPosition(node, side, shelf_5.y, curZ + shelf_5.width / 2 + shelfPadding);

					curZ += shelf_5.width + shelfPadding * shelfDistMultiplyer;
					roomElements.Add(shelf_5);
					break;
			}
			
			return node;
		}

		private static void SpawnWalls(bool useAditionalDist = true)
        {
			// Spawns wall pairs every 29.9 units from currentZ until reaching TableGenerator.maxZ
			// + 150; e.g. from 0 with maxZ 100 it places nine pairs, the last at 239.2, and leaves
			// currentZ at 269.1.
			float dist = 150;
			int planesCount = TableGenerator.planeList.Count;
			float maxZ = TableGenerator.maxZ + dist;

			float wallStep = 29.9f;
			float x = 30;
			float y = -13.0f;
			float rotation = 90;

			while (currentZ < maxZ)
			{
				#region Left

				Node wallLeft = PoolsManager.GetPool<Wall>().Create();
				// The pair sits at x +30 and -30 with mirrored rotations.
				Node_Position.SetPosition(wallLeft, x, y, currentZ);
				Node_Rotation.SetRotationY(wallLeft, -rotation);

				#endregion Left

				#region Right

				Node wallRight = PoolsManager.GetPool<Wall>().Create();
				Node_Position.SetPosition(wallRight, -x, y, currentZ);
				Node_Rotation.SetRotationY(wallRight, rotation);

				#endregion Right

				currentZ += wallStep;
				roomElements.Add(wallLeft);
				roomElements.Add(wallRight);
			}
		}

		private static void SpawnSingleWall()
        {
			float wallStep = 29.9f;
			float x = 30;
			float y = -13.0f;
			float rotation = 90;

			#region Left

			Node wallLeft = PoolsManager.GetPool<Wall>().Create();
			// Places one pair just behind the cursor (currentZ - 1), then advances by the same
			// 29.9 step as SpawnWalls.
			Node_Position.SetPosition(wallLeft, x, y, currentZ - 1);
			Node_Rotation.SetRotationY(wallLeft, -rotation);

			#endregion Left

			#region Right

			Node wallRight = PoolsManager.GetPool<Wall>().Create();
			Node_Position.SetPosition(wallRight, -x, y, currentZ - 1);
			Node_Rotation.SetRotationY(wallRight, rotation);

			#endregion Right

			roomElements.Add(wallLeft);
			roomElements.Add(wallRight);

			currentZ += wallStep;
		}

		private static void SpawnSingleSide()
        {
            if (lastSideLeft)
            {
				// Each side keeps its own recent picks, its own z cursor and its own x side.
				SpawnRandomItem(ref leftItems, ref currentZLeft, lastSideLeft);
            }
            else
            {
				SpawnRandomItem(ref rightItems, ref currentZRight, lastSideLeft);
			}

			// Flipping after each call alternates sides, so two replacements give one item per
			// side.
			lastSideLeft = !lastSideLeft;
        }

		public static void CheckVisibility()
        {
			// Anything over 20 units behind the last collected point is removed, e.g. prevPoint.z
			// 300 gives destroyZ 280.
			float distance = 20;
			float destroyZ = PointGenerator.prevPoint.z - distance;

			int currentElemCount = roomElements.Count;
			float currentElementZ = 0.0f;
			int count = 0;

			// Walks backward so RemoveAt does not shift elements not yet visited.
			for (int i = currentElemCount - 1; i >= 0; i--)
            {
				currentElementZ = roomElements[i].transform.position.z;

				if (currentElementZ < destroyZ)
                {
					// Only pieces tagged SIDE_OBSTACLE are replaced one for one.
					if(roomElements[i].tag == "SIDE_OBSTACLE")
                    {
						count++;
                    }

					roomElements[i].Destroy(true);
					roomElements.RemoveAt(i);
                }
			}

			for (int i = 0; i < count; i++)
			{
				SpawnSingleSide();
			}

			// Two wall pairs are added on every call, whatever was removed.
			SpawnSingleWall();
			SpawnSingleWall();
		}

        private static bool CheckLeft()
        {
			// True about half the time.
			return UnityEngine.Random.value >= 0.5f;
        }

		/// <summary>
		/// Same 0-to-100 roll as ProbabilityUtils.CheckProbability.
		/// </summary>
		private static bool CheckProbability(int prob)
		{
			int min = 0;
			int max = 100;
			var val = UnityEngine.Random.Range(min, max + 1);

			if (prob >= val)
				return true;
			else
				return false;
		}

	}
}
