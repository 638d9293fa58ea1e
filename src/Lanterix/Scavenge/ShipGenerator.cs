/*
 * Builds a scavenge ship at runtime by loading scenes through ModuleLoader: an optional tutorial
 * scene first, then one left and one right hull module picked by seed, then a corridor and six
 * typed rooms placed into the modules' room slots. A permutation index decides which room type
 * goes into which slot, and RoomsDatabase checks it before any room loads. Each room loader's
 * callback removes it from a pending list, and generation waits until that list is empty. Only
 * then are spawn points tagged with their room types and handed to the item distributor. The
 * collected spawn points later drive item enabling and disabling, and every loaded scene is kept
 * for GetScavangeScenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RG.Lanterix.Scavenge
{
	public class ShipGenerator : MonoBehaviour
	{
		/// <summary>
		/// Seed used by GenerateShip; GenerateTutorialShip takes the tutorial driver's seed
		/// instead.
		/// </summary>
		public BaseSeed Seed;

		/// <summary>
		/// Seed in effect for the current generation; LoadModules and LoadRooms read it, so it must
		/// be set before either runs.
		/// </summary>
		private BaseSeed _RuntimeSeed;
		/// <summary>
		/// Item seed actually used: taken from the seed, or drawn at random when the seed's
		/// ItemSeed is -1.
		/// </summary>
		private int _runtimeItemSeed;
		/// <summary>
		/// Filled through the out argument of RandomElement when the left and right modules are
		/// picked.
		/// </summary>
		private int _runtimeLeftModuleSeed;
		private int _runtimeRightModuleSeed;

		public SceneField TutorialAddon;
		public bool IsUnloading;

		public bool TransparentWalls = true;
		public ShipModulesDatabase ShipModulesDatabase;
		public RoomsDatabase RoomsDatabase;
		public RoomMaterialsDatabase RoomMaterialsDatabase;
		public RoomMaterialsDatabase RoomTransparentMaterialsDatabase;
		public RoomMaterialsDatabase RoomFloorMaterialsDatabase;
		public Material OutsideMaterial;
		public Vector3 Pivot;
		public List<RoomType> roomsWithCharacters = new List<RoomType>();

		/// <summary>
		/// Singleton set in Awake and cleared in OnDestroy.
		/// </summary>
		public static ShipGenerator I { get; protected set; }

		/// <summary>
		/// Loaders started by LoadRooms that have not called back yet; LoadRooms waits until it is
		/// empty.
		/// </summary>
		private List<ModuleLoader> stillLoading = new List<ModuleLoader>();
		/// <summary>
		/// Every scene loaded for this ship, in load order.
		/// </summary>
		private List<Scene> Scenes = new List<Scene>();
		/// <summary>
		/// Spawn points of all loaded rooms, plus the tutorial's own; the item enable and disable
		/// methods walk this list.
		/// </summary>
		private List<ItemSpawnPoint> _spawnPoints = new List<ItemSpawnPoint>();

		private List<ShipModule> shipModules = new List<ShipModule>();

		List<DropSoup> _soupMachines;

		/// <summary>
		/// Maps each loaded Room to the type it was loaded as; OnModuleLoaded fills it and
		/// LoadRooms reads it once all rooms are in.
		/// </summary>
		private Dictionary<Room, RoomType> _roomList = new Dictionary<Room, RoomType>();
		public ItemsDistribute itemsDistribute;

		public object StringBuilder { get; private set;  }

		private void Awake()
		{
			I = this;
			// Resets the distributor before any generation adds spawn points to it.
			itemsDistribute.Reset();
			// This list has no initializer, so AddSoupMachine works only after Awake has run.
			_soupMachines = new List<DropSoup>();
		}

		private void OnDestroy()
		{
			I = null;
			_bottomCorridorWalls.Clear();
			_tutorialDriver = null;
		}

		/// <summary>
		/// Builder shared by both list printers; each call clears it first, so only the returned
		/// string survives.
		/// </summary>
		private System.Text.StringBuilder b = null;
		/// <summary>
		/// Joins the types as "A : B : ", keeping a trailing separator.
		/// </summary>
		string RoomTypesListPrint(List<RoomType> list)
		{
			if (b == null)
			{
				b = new System.Text.StringBuilder();
			}
			b.Length = 0;
			foreach (RoomType i in list)
			{
				b.Append(i.ToString());
				b.Append(" : ");
			}
			return b.ToString();
		}

		public void AddSoupMachine(DropSoup soupMachine)
		{
			this._soupMachines.Add(soupMachine);
		}

		/// <summary>
		/// Resets every registered soup machine, then puts each pickup's item back at its own spawn
		/// point.
		/// </summary>
		internal void RestoreItems(List<TutorialPickUp> pickUps)
		{
			for (int i = 0; i < this._soupMachines.Count; i++)
			{
				this._soupMachines[i].ResetDroppedSoups();	
			}

			foreach (TutorialPickUp item in pickUps)
			{
				item.SpawnPoint.Restore(item.Item);
			}
		}

		#region Design

		string RoomShapeListPrint(List<RoomShape> list)
		{
			if (b == null)
			{
				b = new System.Text.StringBuilder();
			}
			b.Length = 0;
			foreach (RoomShape i in list)
			{
				b.Append(i.ToString());
				b.Append(" : ");
			}
			return b.ToString();
		}

		[ContextMenu("PrintShips")]
		public void PrintShips()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			List<RoomShape> list = new List<RoomShape>()
			{
				RoomShape.RectangleLeft, RoomShape.CutSmallLeft, RoomShape.CutLargeLeft,
				RoomShape.VerticalCorridor,
				RoomShape.RectangleRight, RoomShape.CutSmallRight, RoomShape.CutLargeRight,
				
			};
			sb.AppendFormat("Shapes {0} \n", RoomShapeListPrint(list));

			List<RoomType> test = new List<RoomType>()
			{
				RoomType.Bathroom, RoomType.Cafeteria, RoomType.CommandCentre, RoomType.EngineeringRoom,
				RoomType.ScienceRoom, RoomType.SleepingQuaters
			};

			// The corridor shape is left out because LoadRooms places the corridor room
			// separately.
			RoomShape corridor = list.Find(m => m == RoomShape.VerticalCorridor);
			list.Remove(corridor);

			int permutations = factorial(test.Count);
			int count = 0;
			for (int i = 0; i < permutations; i++)
			{
				++count;
				List<RoomType> roomTypes = new List<RoomType>(test);
				int index = i;
				// This local b hides the StringBuilder field only inside the loop;
				// RoomTypesListPrint still uses the field.
				int b = roomTypes.Count;

				roomTypes = perm(roomTypes, index, b);
				if (!RoomsDatabase.CanGenerate(list, roomTypes))
				{
					sb.AppendFormat("Seed {0} : {1} (Cant do) \n", index, RoomTypesListPrint(roomTypes));
				}
				else
				{
					sb.AppendFormat("Seed {0} : {1} \n", index, RoomTypesListPrint(roomTypes));
				}

				if (count > 100)
				{
					count = 0;
					UnityEngine.Debug.Log(sb.ToString());
					sb.Length = 0;
				}
			}
			UnityEngine.Debug.Log(sb.ToString());
		}
		#endregion
		[ContextMenu("Generate")]
		public void EditorGenerateShip()
		{
			Unload();
			StartCoroutine(GenerateShip());
			stillLoading.Clear();
		}

		[ContextMenu("Unload")]
		public void Unload()
		{
		}

		/// <summary>
		/// Modules load before rooms because rooms go into module slots; outside materials are
		/// applied only after room loading has finished.
		/// </summary>
		public IEnumerator GenerateShip()
		{
			roomsWithCharacters.Clear();
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			
			_RuntimeSeed = Seed;
			List<ShipModule> modules = new List<ShipModule>();
			yield return StartCoroutine(LoadModules(modules));
			shipModules = new List<ShipModule>(modules);
			
			yield return StartCoroutine(LoadRooms(modules));
			yield return null;
			
			foreach (var shipModule in shipModules)
			{
				shipModule.SetOutsideMaterial(OutsideMaterial);
			}
			
			stopwatch.Stop();
			UnityEngine.Debug.LogFormat("Ship generation: {0} ms", stopwatch.ElapsedMilliseconds);
		}
		
		/// <summary>
		/// The tutorial scene loads first so that _tutorialDriver is set. Its BaseSeed replaces
		/// Seed, and LoadRooms and item spawning then use the driver's fixed rooms.
		/// </summary>
		public IEnumerator GenerateTutorialShip()
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			yield return StartCoroutine(LoadTutorial());

			_RuntimeSeed = _tutorialDriver.BaseSeed;

			List<ShipModule> modules = new List<ShipModule>();
			yield return StartCoroutine(LoadModules(modules));
			shipModules = new List<ShipModule>(modules);

			yield return StartCoroutine(LoadRooms(modules));
			yield return null;

			foreach (var shipModule in shipModules)
			{
				shipModule.SetOutsideMaterial(OutsideMaterial);
			}

			stopwatch.Stop();
			UnityEngine.Debug.LogFormat("Ship generation: {0} ms", stopwatch.ElapsedMilliseconds);
		}

		ScavengeTutorialDriver _tutorialDriver;
		RescurePodEntrance _rescurePodEntrance;
		internal ScavengeTutorialDriver GetTutorialDriver()
		{
			return this._tutorialDriver;
		}

		[ContextMenu("Set door state as functional")]
		public void DoorsSetToFunctional()
		{
			foreach (var shipModule in shipModules)
			{
				shipModule.ResetDoors();
			}
		}

		internal RescurePodEntrance GetRescurePodEntrance()
		{
			return this._rescurePodEntrance;
		}

		[ContextMenu("Randomly close doors")]
		public void CloseDors()
		{
			foreach (var shipModule in shipModules)
			{
				shipModule.RandomlyCloseDoors();
			}
		}


		/// <summary>
		/// Loads the tutorial add-on at Pivot, polls IsLoaded once per frame, and keeps its module
		/// as the tutorial driver.
		/// </summary>
		IEnumerator LoadTutorial()
		{
			ModuleLoader loader = new ModuleLoader(TutorialAddon.SceneName);
			StartCoroutine(loader.Load(Pivot, null));

			while (!loader.IsLoaded)
			{
				yield return null;
			}
			Scenes.Add(loader.Scene);
			_tutorialDriver = (ScavengeTutorialDriver)loader.Module;
		}

		/// <summary>
		/// Both module scenes load at the same time at Pivot, and the coroutine resumes only once
		/// both report IsLoaded.
		/// </summary>
		IEnumerator LoadModules(List<ShipModule> output)
		{
			SceneField left = ShipModulesDatabase.Left.RandomElement(_RuntimeSeed.LeftModuleSeed, out _runtimeLeftModuleSeed);
			SceneField right = ShipModulesDatabase.Right.RandomElement(_RuntimeSeed.RightModuleSeed, out _runtimeRightModuleSeed);

			ModuleLoader leftLoader = new ModuleLoader(left.SceneName);
			StartCoroutine(leftLoader.Load(Pivot, null));

			ModuleLoader rightLoader = new ModuleLoader(right.SceneName);
			StartCoroutine(rightLoader.Load(Pivot, null));

			while (!leftLoader.IsLoaded || !rightLoader.IsLoaded)
			{
				yield return null;
			}

			Scenes.Add(leftLoader.Scene);
			Scenes.Add(rightLoader.Scene);

			// Left goes in before right; LoadRooms joins the slots in this order, which decides
			// which slot each room type fills.
			output.Add((ShipModule)leftLoader.Module);
			output.Add((ShipModule)rightLoader.Module);

			// The rescue pod entrance is looked for in the left module first and in the right
			// module as a fallback; it stays null if neither has one.
			var podEntrance =  leftLoader.Module.GetComponentInChildren<RescurePodEntrance>();
			if (podEntrance == null)
			{
				podEntrance = rightLoader.Module.GetComponentInChildren<RescurePodEntrance>();
			}
			_rescurePodEntrance = podEntrance;
		}

		/// <summary>
		/// Decodes index as a mixed-radix number with bases n, n-1, ..., picking element index %
		/// count and filling the gap with the last element. For [A,B,C] and index 1: p=1 gives B
		/// and leaves [A,C]; p=0 gives A and leaves [C]; then C, so the result is [B,A,C]. Indexes
		/// 0..n!-1 each give a distinct ordering, and larger indexes repeat them modulo n!. The
		/// input list is not changed.
		/// </summary>
		public List<RoomType> perm(List<RoomType> sequence, int index, int b)
		{
			sequence = new List<RoomType>(sequence);
			List<RoomType> newval = new List<RoomType>();
			for (int x = 0; b > x; x++)
			{
				int p = index % sequence.Count;
				index = index / sequence.Count;
				newval.Add(sequence[p]);
				sequence[p] = sequence[sequence.Count - 1];
				sequence.RemoveAt(sequence.Count - 1);
			}
			return newval;
		}

		/// <summary>
		/// For the six room types, factorial(6) = 720, the number of distinct orderings.
		/// </summary>
		int factorial(int n)
		{
			if (n == 0) return 1;
			return n * factorial(n - 1);
		}

		IEnumerator LoadRooms(List<ShipModule> input)
		{
			List<RoomSlot> slots = new List<RoomSlot>();
			List<RoomType> roomTypes = new List<RoomType>()
			{
				RoomType.Bathroom, RoomType.Cafeteria, RoomType.CommandCentre, RoomType.EngineeringRoom,
				RoomType.ScienceRoom, RoomType.SleepingQuaters
			};
			foreach (var shipModule in input)
			{
				slots.AddRange(shipModule.RoomSlots);
			}

			// Only the first vertical-corridor slot is removed; it gets the corridor room, and the
			// remaining slots take the typed rooms.
			RoomSlot corridor = slots.Find(m => m.RoomShape == RoomShape.VerticalCorridor);
			slots.Remove(corridor);


			int seed = _RuntimeSeed.RoomSeed;

			


			// A non-negative RoomSeed fixes the ordering; if that ordering cannot be generated, an
			// error is logged and no rooms are loaded.
			if (_RuntimeSeed.RoomSeed >= 0)
			{
				
				int count = roomTypes.Count;
				roomTypes = perm(roomTypes, _RuntimeSeed.RoomSeed, count);
				
				if (!RoomsDatabase.CanGenerate(slots, roomTypes))
				{
					UnityEngine.Debug.LogErrorFormat("Can not generate ship for this seed. Seed {0} : Rooms {1} RoomTypes : {2}", _RuntimeSeed.RoomSeed, RoomTypesListPrint(roomTypes),count);
					yield break;
				}
				
				UnityEngine.Debug.LogFormat("Generating Seed {0} : Rooms {1} RoomTypes : {2}", _RuntimeSeed.RoomSeed, RoomTypesListPrint(roomTypes),count);
			}
			else
			{
				// Random search without replacement: candidates are 0..719, each try removes its
				// index so no ordering is tested twice, and the search stops at the first ordering
				// that works or after all have failed.
				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				int roomCount = factorial(roomTypes.Count);
				List<int> possibelSeeds = new List<int>(roomCount);
				for (int i = 0; i < roomCount; i++)
				{
					possibelSeeds.Add(i);
				}

				int foundIndex = UnityEngine.Random.Range(0, possibelSeeds.Count);
				seed = possibelSeeds[foundIndex];
				possibelSeeds.RemoveAt(foundIndex);
				int count = roomTypes.Count;
				List<RoomType> permutations = perm(roomTypes, seed, count);
				bool canGenerate = RoomsDatabase.CanGenerate(slots, permutations);
				
				int attempt = 1;
				while (!canGenerate && possibelSeeds.Count > 0)
				{
					++attempt;
					foundIndex = UnityEngine.Random.Range(0, possibelSeeds.Count);
					seed = possibelSeeds[foundIndex];
					possibelSeeds.RemoveAt(foundIndex);
					permutations = perm(roomTypes, seed, count);
					canGenerate = RoomsDatabase.CanGenerate(slots, permutations);
				}

				if (!canGenerate)
				{
					UnityEngine.Debug.LogFormat("No legal seed found in {0} tries", roomCount);
					
					yield break;
				}

				roomTypes = permutations;
				stopwatch.Stop();
				UnityEngine.Debug.LogFormat("Seed: {0}. Tries: {1}. Elapsed: {2}ms", seed, attempt, stopwatch.ElapsedMilliseconds);
			}
			
			_roomList = new Dictionary<Room, RoomType>();

			// The corridor room is chosen with CorridorSeed and starts loading before the typed
			// rooms.
			RandomRoomData corridorData = RoomsDatabase.GetRoom(corridor.RoomShape, RoomType.Corridor, true, _RuntimeSeed.CorridorSeed);
			ModuleLoader corridorLoader = LoadRoom(corridorData.RoomData, corridor, RoomType.Corridor, OnModuleLoaded);
			stillLoading.Add(corridorLoader);

			foreach (var roomType in roomTypes)
			{
				// Slots are used from the front, so the i-th type in the ordering goes to the i-th
				// remaining slot.
				var activeSlot = slots[0];
				RandomRoomData rData;


				// With a tutorial driver, sleeping quarters, bathroom and engineering use the
				// tutorial's fixed room data; other types still come from the database.
				if (_tutorialDriver != null)
				{
					if (roomType == RoomType.SleepingQuaters)
						rData = new RandomRoomData() {RoomData = _tutorialDriver.TutorialSleepingQuater};
					else if (roomType == RoomType.Bathroom)
						rData = new RandomRoomData() {RoomData = _tutorialDriver.TutorialBathroom};
					else if (roomType == RoomType.EngineeringRoom)
						rData = new RandomRoomData() { RoomData = _tutorialDriver.TutorialEngineering };
					else
						rData = RoomsDatabase.GetRoom(activeSlot.RoomShape, roomType);
				}
				else
				{
					rData = RoomsDatabase.GetRoom(activeSlot.RoomShape, roomType);
				}

				UnityEngine.Debug.LogFormat("Loading Shape {0} : Rooms {1}", activeSlot.RoomShape, roomType);
				slots.Remove(activeSlot);
				ModuleLoader loader = LoadRoom(rData.RoomData, activeSlot, roomType, OnModuleLoaded);
				// Each loader is registered right after it starts; OnModuleLoaded removes it when
				// it finishes.
				stillLoading.Add(loader);
			}
			yield return null;

			while (stillLoading.Count > 0)
			{
				yield return null;
			}

			// Ten more frames pass after the last callback before any spawn point is read.
			for (int i = 0; i < 10; i++)
			{
				yield return null;
			}

			// Each spawn point is tagged with its room's type before the distributor receives it.
			foreach (var item in _roomList)
			{
				foreach (var spawnPoint in item.Key.SpawnPoints)
				{
					spawnPoint.SetRoomType(item.Value);
					_spawnPoints.Add(spawnPoint);
				}
			}
			
			itemsDistribute.AddSpawnPoints(_spawnPoints);

			// Random.Range with ints excludes the maximum, so the drawn seed is 0 to 99999.
			if (_RuntimeSeed.ItemSeed == -1)
			{
				_runtimeItemSeed = UnityEngine.Random.Range(0, 100000);
			}
			else
				_runtimeItemSeed = _RuntimeSeed.ItemSeed;
			
			yield return StartCoroutine(itemsDistribute.SpawnItems(_runtimeItemSeed, _tutorialDriver));

			// Tutorial spawn points are added only after distribution, so the distributor never
			// gets them, but the enable and disable methods still cover them.
			if (_tutorialDriver != null)
			{
				foreach (var point in _tutorialDriver.SpawnPoints)
				{
					this._spawnPoints.Add(point);
				}
			}

			yield return null;
		}

		void itemStateSetter(int state)
		{
			_runtimeItemSeed = state;
		}
		/// <summary>
		/// Records the scene, clears the loader from the pending list, and remembers the room's
		/// type.
		/// </summary>
		void OnModuleLoaded(ModuleLoader loader, Module module, RoomType type, RoomSlot slot)
		{
			Scenes.Add(loader.Scene);
			stillLoading.Remove(loader);
			var room = module as Room;
			if (room != null)
			{
				_roomList.Add(room, type);
			}

			// The corridor keeps its slot materials; typed rooms get inside, transparent and floor
			// materials picked by their type.
			if (type == RoomType.Corridor)
			{
				return;
			}

			slot.SetInsideMaterial(
				RoomMaterialsDatabase.GetMaterial(type),
				RoomTransparentMaterialsDatabase.GetMaterial(type));
			slot.SetFloorMaterial(RoomFloorMaterialsDatabase.GetMaterial(type));
		}

		/// <summary>
		/// Loads the room scene at the slot's position; the lambda captures type and slot so the
		/// shared callback receives them.
		/// </summary>
		ModuleLoader LoadRoom(RoomData roomData, RoomSlot slot, RoomType type, Action<ModuleLoader, Module, RoomType, RoomSlot> callback)
		{
			ModuleLoader loader = new ModuleLoader(roomData.Scene.SceneName);
			StartCoroutine(loader.Load(slot.transform.position, (ml, m) =>
			{
				callback?.Invoke(ml, m, type, slot);
			}));
			return loader;
		}

		/// <summary>
		/// Filled by RegisterCorridorWall and cleared in OnDestroy.
		/// </summary>
		List<BottomCorridorWall> _bottomCorridorWalls = new List<BottomCorridorWall>();
		/// <summary>
		/// Returns a copy holding the scene this generator lives in (first, as the scene being left)
		/// and every loaded module and room scene.
		/// </summary>
		public List<Scene> GetScavangeScenes()
		{
			List<Scene> ret = new List<Scene>(Scenes);
			ret.Insert(0, gameObject.scene);
			return ret;
		}

		/// <summary>
		/// Makes every spawned item uncollectable and, when a player controller exists, drops its
		/// spawn point from the player's range.
		/// </summary>
		internal void DisableItems()
		{
			foreach (var point in _spawnPoints)
			{
				var item = point.Item;
				if (item == null)
				{
					continue;
				}

				item.CanBeCollected = false;
				var playerController = ScavengePlayersManager.Instance.PlayerController;
				if (playerController != null)
				{
					playerController.RemoveSpawnPointFromRange(point);
				}
			}
		}

		/// <summary>
		/// Only items whose data is in the list become collectable and have their range checked
		/// again; all others are disabled as in DisableItems.
		/// </summary>
		internal void EnableItems(List<ScavangeItemData> items)
		{
			foreach (var point in _spawnPoints)
			{
				var item = point.Item;
				if (item == null)
				{
					continue;
				}

				if (items.Contains(item.ScavengeItemData))
				{
					item.CanBeCollected = true;
					point.CheckIfInPlayerRange();
				}
				else
				{
					item.CanBeCollected = false;
					var playerController = ScavengePlayersManager.Instance.PlayerController;
					if (playerController != null)
					{
						playerController.RemoveSpawnPointFromRange(point);
					}
				}

			}
		}

		/// <summary>
		/// Makes every spawned item collectable again and checks it against the player's range.
		/// </summary>
		internal void EnableItems()
		{
			foreach (var point in _spawnPoints)
			{
				var item = point.Item;
				if (item == null)
				{
					continue;
				}

				item.CanBeCollected = true;
				point.CheckIfInPlayerRange();
			}
		}

		/// <summary>
		/// Subscribes to the wall's transparency event, so any registered wall turning transparent
		/// turns the others back.
		/// </summary>
		internal void RegisterCorridorWall(BottomCorridorWall bottomCorridorWall)
		{
			this._bottomCorridorWalls.Add(bottomCorridorWall);
			bottomCorridorWall.OnTransparent.Add(OnBottomWallTransparent);
			bottomCorridorWall.RemoveSides();
		}

		/// <summary>
		/// Every other registered wall that is active in the hierarchy is set opaque, leaving the
		/// calling wall as the only transparent one among them.
		/// </summary>
		void OnBottomWallTransparent(Wall wall)
		{
			foreach (var item in this._bottomCorridorWalls)
			{
				if (item != wall)
				{
					if (!item.gameObject.activeInHierarchy)
					{
						continue;
					}
					item.Transparency.SetTransparent(false);
				}
			}
		}
	}
}
