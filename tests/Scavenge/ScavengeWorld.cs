/*
 * Builds a fresh engine world for each scavenge test and assembles, from code, the objects the
 * scavenge scenes and the captain prefab would hold. The constructor resets the engine, points
 * saved data at a temp folder, collects log output, zeroes input and adds the event hubs, the
 * crate and wall prefabs, the crew list and the captain. Ship fills the generator's databases and
 * registers builders for the module and room scenes, which run only when a scene with that name is
 * loaded. Tutorial, Scavenge and Services read Generator, Manager and Stock, so Ship comes before
 * Tutorial and Scavenge, and Scavenge before Services. Dispose resets the engine again and deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using Cinemachine;
using RG.Core.SaveSystem;
using RG.Lanterix;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Scavenge;
using RG.Lanterix.Survival;
using Rewired;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Lanterix.Tests.Scavenge
{
    /// <summary>A fresh engine for each test, and the objects the scavenge scene, its module and room scenes and the
    /// captain prefab would hold.</summary>
    public abstract class ScavengeWorld : IDisposable
    {
        /// <summary>
        /// Only messages of LogType.Log go to Logs; every other type, warnings included, goes to
        /// Errors, which is what tests check to catch unexpected failures.
        /// </summary>
        protected readonly List<string> Logs = new List<string>(), Errors = new List<string>();
        /// <summary>
        /// A new GUID per instance, so parallel tests never share saved files; Dispose deletes the
        /// whole folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "scavenge-tests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The six room types Ship fills with rooms and floor materials; Corridor is left out here
        /// and gets its one vertical corridor room separately.
        /// </summary>
        protected static readonly RoomType[] Types = { RoomType.Bathroom, RoomType.Cafeteria, RoomType.CommandCentre, RoomType.EngineeringRoom, RoomType.ScienceRoom, RoomType.SleepingQuaters };
        /// <summary>
        /// Four left shapes and three right shapes give the seven slots of the two module scenes;
        /// VerticalCorridor is only ever filled from the corridor list.
        /// </summary>
        protected static readonly RoomShape[] LeftShapes = { RoomShape.RectangleLeft, RoomShape.CutSmallLeft, RoomShape.CutLargeLeft, RoomShape.VerticalCorridor };
        protected static readonly RoomShape[] RightShapes = { RoomShape.RectangleRight, RoomShape.CutSmallRight, RoomShape.CutLargeRight };

        /// <summary>
        /// Player 0 is the only player whose buttons and axes the tests drive.
        /// </summary>
        protected Rewired.Player Input => ReInput.players.Players[0];
        protected ShipGenerator Generator;
        protected ScavengeManager Manager;
        protected ScavengePlayersManager Players;
        protected HandsController Hands;
        protected CharacterList Crew;
        protected Character Captain;
        protected PlayerResources Stock;
        protected Resource Metal;
        protected ScavangeItemData Soup;
        protected GlobalStats Global;
        protected LoadingManager Loading;
        protected ScavangeItemsDatabase Items;
        protected GameObject CratePrefab, WallPrefab;
        protected RescurePodEntrance Pod;
        /// <summary>
        /// Appended to each time a module scene is built, so a module loaded twice in one test
        /// leaves its slots here twice.
        /// </summary>
        protected readonly List<RoomSlot> Slots = new List<RoomSlot>();
        /// <summary>
        /// One floor material per room type, created in Ship and added to all three material
        /// databases, so a test can compare a slot's floor against it.
        /// </summary>
        protected readonly Dictionary<RoomType, Material> Floors = new Dictionary<RoomType, Material>();

        protected ScavengeWorld()
        {
            // Reset before anything else, so objects, scenes and handlers from an earlier test
            // cannot reach this one.
            EngineLoop.Reset();
            // Set before any save or load runs, so saves land in this instance's own folder.
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            EngineLoop.Logged += (text, stack, type) => (type == LogType.Log ? Logs : Errors).Add(text);
            // Zeroed axes keep the captain still until a test sets movement itself.
            foreach (int a in new[] { RGSceneActionType.Horizontal, RGSceneActionType.Forward, RGSceneActionType.Collect }) Input.SetAxis(a, 0f);
            var hubs = new GameObject("Hubs");
            hubs.AddComponent<GlobalEventHubResolver>();
            hubs.AddComponent<GlobalActorEventsHub>();
            hubs.AddComponent<GlobalScavengeItemEventsHub>();
            hubs.AddComponent<GlobalScavengeManagerEventsHub>();
            // The crate is the standard prefab of every item built by ItemData; its ScavengeItem
            // outlines with the crate's own SpriteRenderer.
            CratePrefab = EngineLoop.CreatePrefab("Crate", go => go.AddComponent<ScavengeItem>().outline = go.AddComponent<SpriteRenderer>());
            WallPrefab = EngineLoop.CreatePrefab("Wall", go => go.AddComponent<Wall>().MeshRenderer = go.AddComponent<MeshRenderer>());
            // One shared list: every crew item, the captain's item and the CrewList UI all point
            // at it.
            Crew = Data<CharacterList>();
            // Created once per test; the captain item in Ship and the captain prefab in Scavenge
            // both use this same instance.
            Captain = Person("captain", true);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// With no JSON the asset keeps its defaults; FromJsonOverwrite changes only the fields
        /// named in the JSON and leaves the rest as they are.
        /// </summary>
        protected static T Data<T>(string json = null) where T : ScriptableObject
        {
            T data = ScriptableObject.CreateInstance<T>();
            if (json != null) JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        /// <summary>The serialized fields a scene or asset holds and code cannot reach, set as the engine's loader does.</summary>
        protected static void Set(object target, string field, object value) => LanterixPlayer.Serialized.Set(target, field, value);

        /// <summary>
        /// Parenting under the given component's transform makes the new object part of whatever
        /// scene or hierarchy the parent is in.
        /// </summary>
        protected static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Each frame advances the engine by dt, 1/60 s by default; frames of 0 or less step
        /// nothing.
        /// </summary>
        protected static void Steps(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) EngineLoop.Step(dt); }

        /// <summary>
        /// The button is held for one full step and released on the next, so the component sees a
        /// press and then a release instead of a button held down.
        /// </summary>
        protected void Press(int action)
        {
            Input.SetButton(action, true);
            EngineLoop.Step();
            Input.SetButton(action, false);
            EngineLoop.Step();
        }

        #region Assets
        /// <summary>
        /// One level spanning 0 to 1 that carries the scavenge value, so the attribute gives that
        /// value directly; for example attr_str built with 4 gives four hands.
        /// </summary>
        static CharacterAttribute Attribute(string id, float scavengeValue) =>
            Data<CharacterAttribute>("{\"_guid\":\"" + id + "\",\"_levels\":[{\"_range\":{\"_min\":0,\"_max\":1},\"_scavengeValue\":" + scavengeValue + "}]}");

        /// <summary>A character with intelligence, strength (hands) and agility (speed) for the scavenge.</summary>
        protected static Character Person(string id, bool captain, int intelligence = 3, int hands = 4, float speed = 2f)
        {
            // The empty _icons object makes the JSON create Icons, which the sprite is set on
            // below; _isCaptain carries the flag.
            var c = Data<Character>("{\"_guid\":\"" + id + "\",\"_staticData\":{\"_icons\":{}},\"_runtimeData\":{\"_isCaptain\":" + (captain ? "true" : "false") + "}}");
            var values = new List<CharacterAttributeValue>();
            // The cast makes the first tuple (string, float), so the int hands value converts to
            // float and all three pairs share one type.
            foreach (var (attr, v) in new[] { ("attr_int", (float)intelligence), ("attr_str", hands), ("attr_agl", speed) })
            {
                var value = new CharacterAttributeValue();
                Set(value, "_attribute", Attribute(attr, v));
                values.Add(value);
            }
            Set(c.StaticData, "_attributes", values.ToArray());
            Set(c.StaticData.Icons, "_buttonIcon", new Sprite { name = id });
            return c;
        }

        /// <summary>
        /// Builds the item from JSON: the name, the weight, one preferable-room entry of weight 1
        /// per room given, and spawn type 0 with weight 1. For example Bathroom becomes
        /// {"roomType":&lt;its int&gt;,"weight":1}; with no rooms the list is empty.
        /// </summary>
        protected ScavangeItemData ItemData(string name, IItem item, int weight, params RoomType[] rooms)
        {
            var rs = new List<string>();
            foreach (var r in rooms) rs.Add("{\"roomType\":" + (int)r + ",\"weight\":1}");
            var data = Data<ScavangeItemData>("{\"itemName\":\"" + name + "\",\"Weight\":" + weight + ",\"ItemLikesToSpawn\":{\"PreferableRoom\":[" +
                string.Join(",", rs) + "],\"PreferableSpawnType\":[{\"spawnType\":0,\"weight\":1}]}}");
            data.name = name;
            data.survivalItemRef = item;
            data.handSprite = new Sprite { name = name };
            // Only a Standard spawn-point representation exists, and it uses the crate prefab.
            Set(data, "prefabRepresentations", new[] { new PrefabRepresentation { type = ESpawnPointType.Standard, prefab = CratePrefab } });
            return data;
        }

        protected static Item Thing(string id) => Data<Item>("{\"_guid\":\"" + id + "\",\"_staticData\":{\"_itemId\":\"" + id + "\"},\"_runtimeData\":{}}");

        /// <summary>A resource pick-up that adds 3 metal to <see cref="Stock"/>.</summary>
        protected ScavangeItemData Scrap(params RoomType[] rooms)
        {
            // Each call replaces Metal and Stock, so after several calls the fields hold only the
            // last call's resource and stock.
            Metal = Data<Resource>("{\"_id\":\"resource_mineral\"}");
            Set(Metal, "_icon", new Sprite { name = "metal" });
            Stock = Data<PlayerResources>();
            // The stock starts with 0 of this metal, so any amount a test sees afterwards came
            // from pick-ups.
            Set(Stock, "_runtimeResources", new List<GameResource> { new GameResource(Metal, 0) });
            // The amount range is built with 3 and 4, and the pick-up writes into this Stock
            // instance.
            var scrap = Data<ScavangeResource>().With(r => { r.resources = new List<Resource> { Metal }; r.amount = new IntRange(3, 4); r.resourcesFile = Stock; });
            return ItemData("scrap", scrap, 1, rooms);
        }

        /// <summary>
        /// Each entry defaults to the range built with 1 and 2.
        /// </summary>
        protected ScavangeItemDataEntry Entry(ScavangeItemData data, int min = 1, int max = 2) =>
            new ScavangeItemDataEntry { scavangeItems = data, amount = new IntRange(min, max) };

        /// <summary>
        /// A new non-captain character with the default attributes, picked up into the shared crew
        /// list; weight 1.
        /// </summary>
        protected ScavangeItemData CrewMember(string id, params RoomType[] rooms) =>
            ItemData(id, Data<ScavengeCharacterItem>().With(i => { i.character = Person(id, false); i.characterList = Crew; }), 1, rooms);
        #endregion

        #region The ship
        /// <summary>Scenes of two modules (slots for all seven shapes with a left wall each, a hull wall, the pod in the left one) and of one room for each
        /// shape and type (two spawn points each), except a bathroom of the first left shape; the generator over them.</summary>
        protected ShipGenerator Ship(int roomSeed, params ScavangeItemDataEntry[] items)
        {
            Items = Data<ScavangeItemsDatabase>();
            // Character items are split off here so only plain items go into the item list; they
            // land in characterList below.
            Items.scavangeItems = Array.FindAll(items, e => !(e.scavangeItems.survivalItemRef is ScavengeCharacterItem));
            var crew = new List<ScavangeItemDataEntry>(Array.FindAll(items, e => e.scavangeItems.survivalItemRef is ScavengeCharacterItem));
            // The captain's item is always added last, with the default amount range, so a captain
            // item exists even when no crew members are passed.
            crew.Add(Entry(ItemData("captain", Data<ScavengeCharacterItem>().With(i => { i.character = Captain; i.characterList = Crew; }), 1)));
            Items.characterList = crew.ToArray();
            // Soup is a separate consumable that is never put in the item list; the field keeps it
            // so tests can look for it.
            Items.Soup = Soup = ItemData("soup", Data<ConsumableRemedium>("{\"_staticData\":{},\"_runtimeData\":{}}"), 1);

            var rooms = Data<RoomsDatabase>();
            // Three separate databases, for the generator's solid, transparent and floor
            // materials, which each get the same floor material per type.
            var materials = new[] { Data<RoomMaterialsDatabase>(), Data<RoomMaterialsDatabase>(), Data<RoomMaterialsDatabase>() };
            foreach (var type in Types)
            {
                // Reflection reads the public list named after the room type, so each entry of
                // Types must match a RoomsDatabase field name exactly.
                var list = (List<RoomData>)typeof(RoomsDatabase).GetField(type.ToString()).GetValue(rooms);
                // Every shape except VerticalCorridor gets a room of this type, except that
                // Bathroom gets no RectangleLeft room, so a RectangleLeft slot can never hold a
                // bathroom.
                foreach (var shape in (RoomShape[])Enum.GetValues(typeof(RoomShape)))
                    if (shape != RoomShape.VerticalCorridor && !(type == RoomType.Bathroom && shape == RoomShape.RectangleLeft)) list.Add(Room(type, shape));
                Floors[type] = new Material { name = type.ToString() };
                foreach (var db in materials) ((List<Material>)typeof(RoomMaterialsDatabase).GetField(type.ToString()).GetValue(db)).Add(Floors[type]);
            }
            // The one vertical corridor room, so the VerticalCorridor slot can only be filled from
            // here.
            rooms.Corridor.Add(Room(RoomType.Corridor, RoomShape.VerticalCorridor));
            // These calls only register scene builders; the module objects appear when the
            // generator loads the scenes.
            Module("ModuleL", LeftShapes, true);
            Module("ModuleR", RightShapes, false);
            var modules = Data<ShipModulesDatabase>();
            modules.Left = new[] { Scene("ModuleL") };
            modules.Right = new[] { Scene("ModuleR") };

            var go = new GameObject("ShipGenerator");
            // Kept inactive while its fields are set: Unity defers Awake and OnEnable of
            // components added to an inactive object until activation, so the generator starts
            // fully configured.
            go.SetActive(false);
            Generator = go.AddComponent<ShipGenerator>();
            // ItemSeed is always 7; the room seed from the caller picks the layout.
            Generator.Seed = new BaseSeed { RoomSeed = roomSeed, ItemSeed = 7 };
            Generator.ShipModulesDatabase = modules;
            Generator.RoomsDatabase = rooms;
            Generator.RoomMaterialsDatabase = materials[0];
            Generator.RoomTransparentMaterialsDatabase = materials[1];
            Generator.RoomFloorMaterialsDatabase = materials[2];
            Generator.OutsideMaterial = new Material { name = "Outside" };
            Generator.itemsDistribute = new ItemsDistribute { itemsDatabase = Items };
            go.SetActive(true);
            return Generator;
        }

        /// <summary>
        /// The scene name is a private serialized field, so it is set the way the loader would set
        /// it.
        /// </summary>
        protected static SceneField Scene(string name)
        {
            var field = new SceneField();
            Set(field, "m_SceneName", name);
            return field;
        }

        protected RoomData Room(RoomType type, RoomShape shape, string name = null)
        {
            // The default name joins type and shape, for example Room_Bathroom_CutSmallLeft; the
            // same name keys both the SceneField and its builder, so loading the scene runs the
            // builder.
            name ??= "Room_" + type + "_" + shape;
            var data = Data<RoomData>();
            data.name = name;
            data.RoomShape = shape;
            data.Scene = Scene(name);
            // Registering under a name already used replaces the earlier builder.
            EngineLoop.SceneBuilders[name] = () =>
            {
                var room = new GameObject(name).AddComponent<Room>();
                // Two spawn points per room, at local (0,0,1) and (1,0,1), each with a sphere
                // collider.
                for (int i = 0; i < 2; i++)
                {
                    var point = Child<ItemSpawnPoint>(room, "Spot" + i);
                    point.transform.localPosition = new Vector3(i, 0, 1);
                    point.Collider = point.gameObject.AddComponent<SphereCollider>();
                }
            };
            return data;
        }

        void Module(string name, RoomShape[] shapes, bool pod)
        {
            EngineLoop.SceneBuilders[name] = () =>
            {
                // The hull is the only front wall spawner; the back, station and space-door lists
                // are set empty, not left null.
                var module = new GameObject(name).AddComponent<ShipModule>();
                module.FrontOutsideWalls = new List<RandomPrefabSpawner> { Child<RandomPrefabSpawner>(module, "Hull").With(w => w.Range = new[] { WallPrefab }) };
                module.BackOutsidetWalls = new List<RandomPrefabSpawner>();
                module.StationWalls = new List<Wall>();
                module.SpaceDoorsGroups = new List<SpaceDoorGroup>();
                foreach (var shape in shapes)
                {
                    var slot = Child<RoomSlot>(module, shape.ToString());
                    slot.RoomShape = shape;
                    // Slots are spaced by the shape's enum value times 10, so a value of 2 sits at
                    // x = 20 and no two shapes share a place.
                    slot.transform.localPosition = new Vector3((int)shape * 10, 0, 0);
                    slot.TopWalls = new List<RandomPrefabSpawner>(); slot.RightWalls = new List<RandomPrefabSpawner>();
                    slot.BottomWalls = new List<RandomPrefabSpawner>();
                    // Each slot spawns only a left wall, from the wall prefab; its other wall
                    // lists are empty.
                    slot.LeftWalls = new List<RandomPrefabSpawner> { Child<RandomPrefabSpawner>(slot, "LeftWall").With(w => w.Range = new[] { WallPrefab }) };
                    slot.Floor = slot.gameObject.AddComponent<MeshRenderer>();
                    module.RoomSlots.Add(slot);
                    Slots.Add(slot);
                }
                // Only the left module has the pod, and Pod is overwritten each time that module
                // is built.
                if (pod) Pod = Child<RescurePodEntrance>(module, "Pod");
            };
        }
        #endregion

        #region The tutorial addon
        /// <summary>
        /// Set when the addon scene is built, not when Tutorial is called.
        /// </summary>
        protected ScavengeTutorialDriver Driver;

        /// <summary>The tutorial addon scene: its driver (seed 4, rooms of its own for three types, a priority spawn
        /// point for the first item, a hint announcer) over the given tasks, made in the scene as children of the driver.</summary>
        protected void Tutorial(ScavangeItemData priorityItem, params Func<Transform, ScavengeTutorialTask>[] tasks)
        {
            // Needs Generator, so Ship must run first.
            Generator.TutorialAddon = Scene("TutorialAddon");
            // Room registers these three builders right away, though they run only when the driver
            // loads the rooms.
            var rooms = new[] { Room(RoomType.SleepingQuaters, RoomShape.CutLargeLeft, "TutorialSleeping"), Room(RoomType.Bathroom, RoomShape.CutSmallLeft, "TutorialBathroom"),
                Room(RoomType.EngineeringRoom, RoomShape.RectangleRight, "TutorialEngineering") };
            EngineLoop.SceneBuilders["TutorialAddon"] = () =>
            {
                Driver = new GameObject("Tutorial").AddComponent<ScavengeTutorialDriver>();
                Driver.BaseSeed = new BaseSeed { RoomSeed = 4, ItemSeed = 7 };
                Driver.SpawnPoint = new GameObject("TutorialSpawn").transform;
                Driver.SpawnPoint.SetParent(Driver.transform);
                // The tutorial spawn sits at z = -40 relative to the driver, apart from the
                // players' spawn at z = -50.
                Driver.SpawnPoint.localPosition = new Vector3(0, 0, -40);
                (Driver.TutorialSleepingQuater, Driver.TutorialBathroom, Driver.TutorialEngineering) = (rooms[0], rooms[1], rooms[2]);
                Driver.DelayAfterTasks = 0.5f;
                // The one priority point spawns the given item in the science room.
                var priority = Child<PriorityItemSpawnPoint>(Driver, "Priority");
                priority.SpawnItem = priorityItem;
                priority.SpawnRoomType = RoomType.ScienceRoom;
                Driver.SpawnPoints = new List<PriorityItemSpawnPoint> { priority };
                Driver.HintAnnouncer = Child<HintAnnouncer>(Driver, "Hints");
                Driver.HintAnnouncer._hintText = Child<TextMeshProUGUI>(Driver, "HintText");
                Driver.HintAnnouncer._hintImage = Child<Image>(Driver, "HintImage");
                Driver.HintAnnouncer._hintImageOnScreen = Child<Image>(Driver, "HintScreen");
                // Stock is read when the scene is built, so Scrap must have run by then or the
                // driver gets null.
                Set(Driver, "_playerResources", Stock);
                foreach (var task in tasks)
                {
                    // Each task factory is handed the driver's transform so the task can be
                    // created under it; a task with no hints gets an empty list.
                    var t = task(Driver.transform);
                    t.Hints ??= new List<ScavengeTutorialHint>();
                    Driver.Tasks.Add(t);
                }
            };
        }
        #endregion

        #region The scavenge scene
        /// <summary>The scavenge scene: the manager with the generator of <see cref="Ship"/>, the clock, the hands UI,
        /// the players manager with the captain prefab, and an intro timeline whose START clip begins the gameplay.</summary>
        protected ScavengeManager Scavenge(bool tutorial = false, float exploration = 5f, float hunt = 10f)
        {
            // The captain prefab: physics, animation and sprite parts plus a brain that plays
            // Captain and a controller that follows itself as camera target.
            var captainPrefab = EngineLoop.CreatePrefab("Captain", go =>
            {
                go.AddComponent<Rigidbody>();
                go.AddComponent<SphereCollider>();
                go.AddComponent<Animator>();
                go.AddComponent<SpriteRenderer>();
                var brain = go.AddComponent<ActorBrain>();
                brain.Character = Captain;
                brain.PlayerSounds = new PlayerSounds();
                var pc = go.AddComponent<PlayerController>();
                pc.Actor = brain;
                pc.CameraTarget = go.transform;
                pc.JumpTweenDuration = 0.5f;
                Set(pc, "_animationController", go.AddComponent<CharacterAnimationController>());
            });

            // Inactive while wired up, for the same reason as the generator, so the manager starts
            // with all its references set.
            var root = new GameObject("Scavenge");
            root.SetActive(false);
            Manager = root.AddComponent<ScavengeManager>();
            Manager.ShipGenerator = Generator;
            // Times in seconds, 5 for exploration and 10 for the hunt unless given.
            Manager.BaseExplorationTime = exploration;
            Manager.ScavengeTime = hunt;
            // A fresh flag per call; Services later hands this same object to the stats manager.
            Manager.IsTutorial = Data<GlobalBoolVariable>();
            Manager.IsTutorial.Value = tutorial;
            Manager.TutorialCompleted = Data<GlobalBoolVariable>();
            Manager.clock = Child<ScavengeClock>(root.transform, "Clock");
            Manager.clock.handTransform = Manager.clock.gameObject.AddComponent<RectTransform>();
            Manager.clock.redIndicator = Manager.clock.gameObject.AddComponent<Image>();
            Manager.AlertPanel = Child<AlertPanel>(root.transform, "Alert");
            Manager.AlertPanel.Corners = new List<AlerPanelCorner>();
            Manager.CrewList = Child<CrewList>(root.transform, "CrewList");
            Manager.CrewList.crew = Crew;
            Manager.CrewList.imageList = new Image[0];

            Hands = Child<HandsController>(root.transform, "Hands");
            // Four hand slots, each with its own Image in the private _img field.
            var hands = new HandUI[4];
            for (int i = 0; i < hands.Length; i++)
            {
                hands[i] = Child<HandUI>(Hands, "Hand" + i);
                Set(hands[i], "_img", hands[i].gameObject.AddComponent<Image>());
            }
            Set(Hands, "_hands", hands);

            Players = Child<ScavengePlayersManager>(root.transform, "Players");
            // One spawn point, at z = -50.
            Players.SpawnPoints = new[] { new GameObject("Spawn").transform };
            Players.SpawnPoints[0].position = new Vector3(0, 0, -50);
            Players.CameraTransparency = Child<CameraTransparency>(Players, "Camera");
            Set(Players.CameraTransparency, "_raycastOrigin", Players.CameraTransparency.transform);
            Players.AdditionalCameraTransparency = new CameraTransparency[0];
            Players.VirtualCamera = Child<CinemachineVirtualCamera>(Players, "VCam");
            Players.AdditionalVirtualCameras = new CinemachineVirtualCamera[0];
            Players.HandsController = Hands;
            // The captain prefab is the only character the players manager can spawn.
            Players.availableCharacters = new List<PlayerController> { captainPrefab.GetComponent<PlayerController>() };
            Manager.ScavengePlayersManager = Players;

            // The intro has only START; the win and lose outros each get PAUSE then SHOW_SUMMARY.
            Manager.PlayableIntro = Timeline(root.transform, "Intro", ScavangeAction.START);
            Manager.PlayableWinOutro = Timeline(root.transform, "WinOutro", ScavangeAction.PAUSE, ScavangeAction.SHOW_SUMMARY);
            Manager.PlayableLoseOutro = Timeline(root.transform, "LoseOutro", ScavangeAction.PAUSE, ScavangeAction.SHOW_SUMMARY);
            // The summary starts hidden.
            Manager.ScavengeSummaryScreen = new GameObject("Summary");
            Manager.ScavengeSummaryScreen.SetActive(false);
            root.SetActive(true);
            return Manager;
        }

        /// <summary>A director whose timeline has one game-manager track bound to the manager, with one-second clips.</summary>
        PlayableDirector Timeline(Transform parent, string name, params ScavangeAction[] actions)
        {
            // Binds the track to Manager, so it must be called only after Manager is assigned, as
            // Scavenge does.
            var director = Child<PlayableDirector>(parent, name);
            var timeline = Data<TimelineAsset>();
            var track = timeline.CreateTrack<GameManagerPlayableTrack>(name);
            // One clip per action, created in the order the actions are given.
            foreach (var action in actions) ((GameManagerPlayableClip)track.CreateClip<GameManagerPlayableClip>().asset).Action = action;
            director.playableAsset = timeline;
            director.SetGenericBinding(track, Manager);
            return director;
        }

        /// <summary>What the outro reaches: the stats (with the global stats and missions), the achievements, the storage
        /// with its two save events, and the game manager with its loading and content managers.</summary>
        protected void Services()
        {
            // Five named stat variables and one list of scavenged item IDs.
            var list = Data<GlobalStatsList>("{\"_variables\":[\"ScavengedSoups\",\"ScavengedItems\",\"TotalTryEvacuations\",\"SuccessfulEvacuations\",\"TotalCharactersDeadOnScavenge\"],\"_list\":[\"ScavengedItemsIDs\"]}");
            Global = Data<GlobalStats>();
            Set(Global, "_globalStats", list);
            // Reset only after the list is set, so the stats are created from it.
            Global.ResetData();
            var go = new GameObject("Services");
            // Inactive until every service is added and its fields set.
            go.SetActive(false);
            var stats = go.AddComponent<StatsManager>();
            Set(stats, "_globalStats", Global);
            Set(stats, "_isTutorial", Manager.IsTutorial);
            Set(go.AddComponent<MissionManager>(), "_missionManagerData", Data<MissionManagerData>());
            var storage = go.AddComponent<StorageDataManager>();
            var progress = Data<GlobalBoolVariable>();
            // The same flag is the manager's continue flag and the data saved by the progress save
            // event.
            Set(Manager, "isContinueAvailable", progress);
            // Each save event is tagged with the manager field it fills, gets its saveable
            // registered, and is added to the storage's list, so the storage handles both events.
            foreach (var (field, saved) in new (string, ISaveable)[] { ("gameProgressSaveEvent", progress), ("statsSaveEvent", Global) })
            {
                var save = Data<SaveEvent>("{\"_dataTag\":\"" + field + "\"}");
                save.RegisterListener(saved);
                storage.SaveEventList.Add(save);
                Set(Manager, field, save);
            }
            go.AddComponent<GameManager>();
            Loading = go.AddComponent<LoadingManager>();
            go.AddComponent<ContentManager>();
            go.SetActive(true);
            // Initialized after activation, with a console user and a callback that does nothing.
            storage.Initialize(new ConsoleUser(), () => { });
            Manager.ScavengeAchievementsDatabase = Data<ScavengeAchievementsDatabase>();
            // Each of the four achievements gets an ID equal to its field name.
            foreach (var field in new[] { "DontPanic", "SoupOdyssey", "HandsFull", "AllSeats" })
                typeof(ScavengeAchievementsDatabase).GetField(field).SetValue(Manager.ScavengeAchievementsDatabase, Data<Achievement>("{\"_steamID\":\"" + field + "\"}"));
        }

        /// <summary>
        /// The first spawn point holding an item of that data; Enumerable.First throws
        /// InvalidOperationException when none holds one.
        /// </summary>
        protected ItemSpawnPoint Spot(ScavangeItemData data) =>
            System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<ItemSpawnPoint>(), p => p.Item != null && p.Item.ScavengeItemData == data);

        /// <summary>The captain walks into the item's trigger and presses Collect.</summary>
        protected void Collect(ScavangeItemData data)
        {
            // The trigger message is sent by hand with the captain's collider, so no physics step
            // is needed; the captain must already be spawned.
            Spot(data).SendMessage("OnTriggerEnter", Players.PlayerController.GetComponent<Collider>());
            Press(RGSceneActionType.Collect);
        }

        /// <summary>Runs the frames until the scavenge reaches the state (or the frame limit).</summary>
        protected void RunUntil(ScavengeState state, int frames = 2000, float dt = 0.1f)
        {
            // Stops at the state or after the frame limit, 2000 × 0.1 s = 200 s of game time by
            // default, and never fails by itself; callers check the state.
            for (int i = 0; i < frames && Manager.ScavengeState != state; i++) EngineLoop.Step(dt);
        }
        #endregion
    }

    static class ScavengeExtensions
    {
        /// <summary>
        /// Runs the setter on the object and returns the same object, so it can be configured
        /// inside one expression.
        /// </summary>
        public static T With<T>(this T o, Action<T> set) { set(o); return o; }
    }
}
