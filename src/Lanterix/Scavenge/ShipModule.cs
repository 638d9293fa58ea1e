/*
 * Holds a hull module's room slots, its outside wall spawners and its groups of space doors. When
 * loaded, it damages one randomly chosen door group. Repeated RandomlyCloseDoors calls damage
 * further groups until none is left, and ResetDoors makes every group available and working again.
 * SetOutsideMaterial collects the Wall components of the spawned outside walls and applies the
 * outside material to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class ShipModule : Module
	{
		public List<RoomSlot> RoomSlots = new List<RoomSlot>();

		public List<RandomPrefabSpawner> FrontOutsideWalls;
		public List<RandomPrefabSpawner> BackOutsidetWalls;

		public List<Wall> StationWalls;
		public List<SpaceDoorGroup> SpaceDoorsGroups;

		private List<Wall> _frontWalls = new List<Wall>();
		private List<Wall> _backtWalls = new List<Wall>();

		public override void Load()
		{
			RandomlyCloseDoors();
		}

		public void SetOutsideMaterial(Material material)
		{
			SetupWalls(FrontOutsideWalls, _frontWalls);
			SetupWalls(BackOutsidetWalls, _backtWalls);

			_frontWalls.AddRange(StationWalls);

			// Back walls get the material on their front face, while front walls and station walls
			// get it on their back face.
			SetFrontMaterial(_backtWalls, material);
			SetBackMaterial(_frontWalls, material);

		}

		void SetupWalls(List<RandomPrefabSpawner> spawners, List<Wall> walls)
		{
			walls.Capacity = Mathf.Max(spawners.Count, walls.Capacity);
			foreach (var spawner in spawners)
			{
				var gameObj = spawner.Instance;
				Wall wall = gameObj.GetComponent<Wall>();
				if (wall != null)
				{
					walls.Add(wall);
				}
			}
		}

		void SetFrontMaterial(List<Wall> walls, Material material)
		{
			foreach (var wall in walls)
			{
				wall.SetFrontMaterial(material);
			}
		}

		void SetBackMaterial(List<Wall> walls, Material material)
		{
			foreach (var wall in walls)
			{
				wall.SetBackMaterial(material);
			}
		}

		public override void Unload()
		{
			
			
		}

		public void RandomlyCloseDoors()
		{
			SetDoorGroupStatus(DoorOperationalState.Damaged);
		}

		public void ResetDoors()
		{
			foreach (var doorGroup in SpaceDoorsGroups)
			{
				doorGroup.available = true;
				foreach (var d in doorGroup.doors)
				{
					d.SetDoorState(DoorOperationalState.Working);
				}
			}
		}

		/// <summary>
		/// Each call picks one random group among those still available and marks it used, so no
		/// group is picked twice before ResetDoors; when none is left it does nothing.
		/// </summary>
		void SetDoorGroupStatus(DoorOperationalState state)
		{
			List<SpaceDoorGroup> available = new List<SpaceDoorGroup>();
			foreach (var doorGroup in SpaceDoorsGroups)
			{
				if (doorGroup.available)
				{
					available.Add(doorGroup);
				}
			}

			if (available.Count == 0)
			{
				return;
			}
			
			SpaceDoorGroup active = available.RandomElement();
			active.available = false;
			foreach (var d in active.doors)
			{
				d.SetDoorState(state);
			}
		}

	}
}
