/*
 * Tests of the scavenge phase, each building a fresh ship through the shared scavenge world, then
 * driving the engine loop step by step with simulated input and trigger messages. Results are
 * checked on the scene's objects, on lists filled by event-hub listeners, on saved stats and on
 * the scene the loading manager was asked to load. Listeners are always added before the action
 * they record, so each list keeps events in the order they were raised. Several tests read stats
 * back through Global.GetData and the loading manager's SceneBeingLoaded, so they need the
 * services to be set up before the run.
 */
using System.Collections.Generic;
using System.Linq;
using RG.Lanterix.Scavenge;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Scavenge
{
    /// <summary>The jobs of the scavenge phase, one test each.</summary>
    public class ScavengeJobTests : ScavengeWorld
    {
        /// <summary>
        /// Generation runs as a coroutine, so its results are only checked after the engine has
        /// stepped enough frames for it to finish.
        /// </summary>
        [Fact]
        public void ShipGeneratorLoadsTheModulesAndTheRoomsOfItsSeed()
        {
            var radio = ItemData("radio", Thing("radio"), 1, RoomType.ScienceRoom);
            Ship(4, Entry(radio)).StartCoroutine(Generator.GenerateShip());
            Steps(30);

            // Seed 4 orders the six types as science, bathroom, sleeping quarters, engineering, command, cafeteria.
            var expected = new[] { RoomType.ScienceRoom, RoomType.Bathroom, RoomType.SleepingQuaters, RoomType.EngineeringRoom, RoomType.CommandCentre, RoomType.Cafeteria };
            // Dropping the vertical corridor leaves six room slots, which line up index by index
            // with the six expected room types.
            var slots = Slots.Where(s => s.RoomShape != RoomShape.VerticalCorridor).ToList();
            var scenes = Generator.GetScavangeScenes().Select(s => s.name).ToList();
            // Ten scenes in all: the six rooms checked below and the single vertical corridor are
            // among them.
            Assert.Equal(10, scenes.Count);
            Assert.Contains("Room_Corridor_VerticalCorridor", scenes);
            for (int i = 0; i < 6; i++)
            {
                // Scene names follow Room_<type>_<shape>; a ScienceRoom in a RectangleLeft slot
                // gives Room_ScienceRoom_RectangleLeft, the name looked up for the science room
                // below.
                Assert.Contains("Room_" + expected[i] + "_" + slots[i].RoomShape, scenes);
                // Assert.Same compares references, so the floor and material slot 1 of the first
                // left wall must use the very material registered for that room type, not a copy.
                Assert.Same(Floors[expected[i]], slots[i].Floor.sharedMaterial);
                Assert.Same(Floors[expected[i]], slots[i].LeftWalls[0].Instance.GetComponent<Wall>().MeshRenderer.sharedMaterials[1]);
            }
            // Single also proves the science room was loaded only once.
            var science = Object.FindObjectsOfType<Room>().Single(r => r.name == "Room_ScienceRoom_RectangleLeft");
            Assert.Equal(slots[0].transform.position, science.transform.position);
            // The two-element expectation means exactly two ShipModule objects exist, each with
            // the outside material in slot 0 of its first front outside wall.
            Assert.Equal(new[] { Generator.OutsideMaterial, Generator.OutsideMaterial }, Object.FindObjectsOfType<ShipModule>().Select(m => m.FrontOutsideWalls[0].Instance.GetComponent<Wall>().MeshRenderer.sharedMaterials[0]));
            Assert.All(science.SpawnPoints, p => Assert.Equal(RoomType.ScienceRoom, p.GetRoomType()));
            // Only one spawn point in the science room holds an item, and it carries the radio's
            // data object itself.
            Assert.Same(radio, science.SpawnPoints.Single(p => p.Item != null).Item.ScavengeItemData);
        }

        [Fact]
        public void ItemsGoToTheirPreferredRoomsInOrderOfDifficultyAndCrewSpreadOut()
        {
            var radio = ItemData("radio", Thing("radio"), 1, RoomType.ScienceRoom);
            var book = ItemData("book", Thing("book"), 1, RoomType.ScienceRoom, RoomType.Bathroom);
            var anna = CrewMember("anna", RoomType.Cafeteria, RoomType.CommandCentre);
            var bob = CrewMember("bob", RoomType.Cafeteria, RoomType.CommandCentre);
            radio.survivalItemRef.Add();
            // The stowaway added before the ship is built is expected to be gone by the assertion
            // below, leaving only the captain.
            Crew.AddCharToList(Person("stowaway", false));
            Ship(4, Entry(book), Entry(radio, 2, 3), Entry(anna), Entry(bob));

            // Adding the radio to survival earlier must leave it unavailable once the ship is set
            // up, since it has not been picked up in this run.
            Assert.False(radio.survivalItemRef.BaseRuntimeData.IsAvailable);
            Assert.Equal(new[] { Captain }, Crew.CharactersInGame);
            Generator.StartCoroutine(Generator.GenerateShip());
            Steps(30);

            // The lookup maps each item's data to the room types of the spawn points holding it; a
            // key with no spawns yields an empty sequence rather than throwing.
            var held = Object.FindObjectsOfType<ItemSpawnPoint>().Where(p => p.Item != null).ToLookup(p => p.Item.ScavengeItemData, p => p.GetRoomType());
            Assert.Equal(new[] { RoomType.ScienceRoom, RoomType.ScienceRoom }, held[radio]);
            // The book prefers the science room first but ends in the bathroom, its second choice,
            // while both radio copies take science room spots.
            Assert.Equal(new[] { RoomType.Bathroom }, held[book]);
            // Anna and Bob share the same preferences but land in different rooms; sorting makes
            // the check independent of who got which, and the expected order implies CommandCentre
            // sorts before Cafeteria in the enum.
            Assert.Equal(new[] { RoomType.CommandCentre, RoomType.Cafeteria }, held[anna].Concat(held[bob]).OrderBy(t => t));
        }

        [Fact]
        public void TheCaptainSpawnsWithItsAttributesAndMovesOnlyOnceExplorationStarts()
        {
            Ship(4);
            Scavenge();
            // The loop is capped at 600 steps so a captain that never spawns fails the assertions
            // instead of hanging the test.
            for (int i = 0; i < 600 && Players.PlayerController == null; i++) EngineLoop.Step();
            PlayerController captain = Players.PlayerController;
            // Horizontal input held before exploration must not move the captain, as the two
            // checks after the assertions on attributes show.
            Input.SetAxis(RGSceneActionType.Horizontal, 1f);
            Steps(10);

            Assert.Same(Players.SpawnPoints[0], captain.transform.parent);
            // Hands, speed and intelligence are compared as one tuple so a mismatch reports all
            // three.
            Assert.Equal((4, 2f, 3), (captain.Actor.HandsCount, captain.Actor.Speed, captain.Actor.Intelligence));
            Assert.Same(Input, captain.Actor.Player);
            Assert.False(captain.HasEverMoved);
            Assert.Equal(0f, captain.GetComponent<Rigidbody>().velocity.x);

            RunUntil(ScavengeState.Exploration);
            // Horizontal stays at 1 while Forward becomes -1, so the move is diagonal: (1, 0, -1)
            // normalised and scaled by speed 2 gives (2, 0, -2) / √2, about (1.414, 0, -1.414),
            // compared to three decimals.
            Input.SetAxis(RGSceneActionType.Forward, -1f);
            Steps(5);
            Assert.True(captain.HasEverMoved);
            Assert.Equal(0f, Vector3.Distance(new Vector3(2f, 0, -2f) / Mathf.Sqrt(2f), captain.GetComponent<Rigidbody>().velocity), 3);
        }

        [Fact]
        public void CollectPicksUpTheItemsInRangeIntoTheHandsTheStockAndTheCrew()
        {
            // A count of 2 makes the radio fill two hand slots, which is why the hands list the
            // radio sprite twice.
            var radio = ItemData("radio", Thing("radio"), 2, RoomType.ScienceRoom);
            var scrap = Scrap(RoomType.Bathroom);
            var anna = CrewMember("anna", RoomType.Cafeteria);
            Ship(4, Entry(radio), Entry(scrap), Entry(anna));
            Scavenge();
            RunUntil(ScavengeState.Exploration);
            var items = new[] { Spot(radio).Item, Spot(scrap).Item, Spot(anna).Item };
            var picked = new List<string>();
            // The listener sits on the global hub for all ScavengeItem events, so it hears the
            // radio, the scrap and Anna without subscribing to each item.
            GlobalEventHubResolver.I.GetEventHub<ScavengeItem>().EventHub.Add((item, e) => picked.Add(item.ScavengeItemData.itemName + " " + e.Event));

            Collect(radio);
            Collect(scrap);
            Collect(anna);
            Steps(30, 0.1f);

            Assert.True(radio.survivalItemRef.BaseRuntimeData.IsAvailable);
            // Picking up scrap adds metal to the stock instead of taking a hand slot, here
            // reaching 3.
            Assert.Equal(3, Stock.GetResourceValue(Metal));
            Assert.Equal(new[] { "captain", "anna" }, Crew.CharactersInGame.Select(c => c.ID));
            Assert.True(Hands.AreHandsFull);
            Assert.Equal(new[] { "radio", "radio", "scrap", "anna" }, Hands.GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.sprite.name));
            Assert.All(items, i => Assert.False(i.gameObject.activeSelf));
            // OrderBy is stable and sorts false before true, so all AboutToPickUp entries come
            // first in collect order, then all PickUpSuccess entries; the check does not depend on
            // how the two kinds interleave.
            Assert.Equal(new[] { "radio AboutToPickUp", "scrap AboutToPickUp", "anna AboutToPickUp", "radio PickUpSuccess", "scrap PickUpSuccess", "anna PickUpSuccess" }, picked.OrderBy(p => p.EndsWith("Success")));
        }

        [Fact]
        public void AtThePodCollectDropsTheHandsAndWithFewSecondsLeftJumpsIntoThePod()
        {
            var radio = ItemData("radio", Thing("radio"), 2, RoomType.ScienceRoom);
            Ship(4, Entry(radio));
            Scavenge(exploration: 1f, hunt: 8f);
            RunUntil(ScavengeState.Exploration);
            var events = new List<RescurePodEntranceEvents>();
            Manager.RescurePodEntrance.EventHub.Add((pod, e) => events.Add(e.Event));
            var outro = new List<ScavengeManagerEvents>();
            Manager.EventHub.Add((m, e) => outro.Add(e.Event));
            Collect(radio);
            RunUntil(ScavengeState.Hunt);
            // SendMessage stands in for the physics trigger, passing the captain's own collider as
            // if it had walked into the pod.
            Pod.SendMessage("OnTriggerEnter", Players.PlayerController.GetComponent<Collider>());

            // The first Collect at the pod empties the hands, raising AboutToClearHands and
            // ClearHands.
            Press(RGSceneActionType.Collect);
            Steps(10, 0.1f);
            Assert.False(Hands.IsHoldingSomething());
            // A second Collect with empty hands while plenty of hunt time is left must not end the
            // run.
            Press(RGSceneActionType.Collect);
            Assert.Equal(ScavengeState.Hunt, Manager.ScavengeState);

            // Steps of 0.1 run until five or fewer seconds remain, capped at 100 steps so the loop
            // cannot run forever.
            for (int i = 0; i < 100 && Manager.CurrentTime > 5; i++) EngineLoop.Step(0.1f);
            // With few seconds left the same Collect now jumps into the pod, which wins the game
            // and raises TimeOut last.
            Press(RGSceneActionType.Collect);
            Steps(10, 0.1f);
            Assert.True(Manager.GameWon);
            Assert.Equal(new[] { ScavengeManagerEvents.StartedvHunt, ScavengeManagerEvents.StartedOutro, ScavengeManagerEvents.StartedOutroWon }, outro);
            // The captain is expected inside the pod at (0, 0, -0.6), compared to four decimals.
            Assert.Equal(0f, Vector3.Distance(new Vector3(0, 0, -0.6f), Players.PlayerController.transform.position), 4);
            Assert.Equal(new[] { RescurePodEntranceEvents.TheHuntStarted, RescurePodEntranceEvents.Actor_OnTriggerEnter,
                RescurePodEntranceEvents.AboutToClearHands, RescurePodEntranceEvents.ClearHands, RescurePodEntranceEvents.TimeOut }, events);
        }

        [Fact]
        public void TheClockTicksAndAWinAtThePodRecordsTheStatsSavesAndStartsSurvival()
        {
            var radio = ItemData("radio", Thing("radio"), 2, RoomType.ScienceRoom);
            Ship(4, Entry(radio));
            Scavenge(exploration: 1f, hunt: 3f);
            Services();
            var won = new List<string>();
            // The handler listens for Won from any actor with no delay, so the list shows the win
            // was announced through the global hub.
            new GameObject("OnWon").AddComponent<ActionOnScavengeManagerEvent>().With(h => { h.ListenToAllActors = true; h.Event = ScavengeManagerEvents.Won; h.Delay = 0f;
                h.Actions = new List<EventAction> { h.gameObject.AddComponent<UnityEventAction>().With(a => { a.action = new UnityEvent(); a.action.AddListener(() => won.Add("won")); }) }; });
            var ticks = new List<ClockEvents>();
            Manager.clock.EventHub.Add((clock, e) => ticks.Add(e.Event));
            RunUntil(ScavengeState.Exploration);
            Collect(radio);
            Pod.SendMessage("OnTriggerEnter", Players.PlayerController.GetComponent<Collider>());
            RunUntil(ScavengeState.Summary);

            // Exploration produces four ticks, each followed by an alternating A/B exploration
            // event, and the hunt adds three plain ticks: eleven events in all.
            Assert.Equal(new[] { ClockEvents.Tick, ClockEvents.TickAExploration, ClockEvents.Tick, ClockEvents.TickBExploration,
                ClockEvents.Tick, ClockEvents.TickAExploration, ClockEvents.Tick, ClockEvents.TickBExploration,
                ClockEvents.Tick, ClockEvents.Tick, ClockEvents.Tick }, ticks);
            Assert.True(Manager.GameWon);
            // Method group Select reads each named stat; dead characters count 4 even though the
            // run was won.
            Assert.Equal(new[] { 1, 1, 1, 4, 1 }, new[] { "TotalTryEvacuations", "SuccessfulEvacuations", "ScavengedItems", "TotalCharactersDeadOnScavenge", "ScavengedItemsIDs" }.Select(Global.GetData));
            Assert.True(Manager.ScavengeAchievementsDatabase.DontPanic.IsAchieved);
            Assert.False(Manager.ScavengeAchievementsDatabase.AllSeats.IsAchieved);
            // The message logged after saving proves the save finished before the survival scene
            // was requested.
            Assert.Contains("after save", Logs);
            Assert.Equal("Survival", Loading.SceneBeingLoaded);
            Assert.Equal(new[] { "won" }, won);
            // After a win the summary screen stays hidden and the game moves straight to survival.
            Assert.False(Manager.ScavengeSummaryScreen.activeSelf);
        }

        [Fact]
        public void ALossShowsTheSummaryOfTheRunWhoseButtonsLeaveTheScavenge()
        {
            var radio = ItemData("radio", Thing("radio"), 2, RoomType.ScienceRoom);
            var book = ItemData("book", Thing("book"), 1, RoomType.Bathroom);
            var scrap = Scrap(RoomType.Bathroom);
            var anna = CrewMember("anna", RoomType.Cafeteria);
            Ship(4, Entry(radio), Entry(book), Entry(scrap), Entry(anna));
            Scavenge(exploration: 1f, hunt: 2f);
            Services();
            // An EventSystem is needed so the screen can select its replay button, checked later
            // through EventSystem.current.
            new GameObject("Events").AddComponent<EventSystem>();
            Manager.ScavengeSummaryScreen.AddComponent<ScavengeSummaryScreen>().With(s =>
            {
                s.itemIcons = new[] { Child<Image>(s, "Radio"), Child<Image>(s, "Book") };
                s.ScavangeItemDatas = new[] { radio, book };
                s.soupEntry = Soup;
                s.playerResources = Stock;
                s.soupNumber = Child<TextMeshProUGUI>(s, "Soups");
                s.resourceIcons = new List<SummaryScreenResourceIcon> { new SummaryScreenResourceIcon { icon = Child<Image>(s, "Metal"), amount = Child<TextMeshProUGUI>(s, "MetalAmount") } };
                s.availableCharacters = Data<CharacterSet>();
                // The character set's list is private and serialized, so it is set by field name
                // with Anna's character and the captain.
                Set(s.availableCharacters, "_characters", new[] { ((ScavengeCharacterItem)anna.survivalItemRef).character, Captain });
                s.crew = Crew;
                s.captainIcon = Child<Image>(s, "Captain");
                s.crewIcons = new[] { Child<Image>(s, "Crew0"), Child<Image>(s, "Crew1") };
                s.SurviveButton = Child<Button>(s, "Survive");
                s.ReplayButton = Child<Button>(s, "Replay");
                s.scavengeManager = Manager;
            });
            RunUntil(ScavengeState.Exploration);
            Collect(radio);
            Collect(scrap);
            Collect(anna);
            RunUntil(ScavengeState.Summary);
            // One extra step after entering Summary lets the screen fill its icons and texts
            // before they are read.
            EngineLoop.Step();

            var screen = Manager.ScavengeSummaryScreen.GetComponent<ScavengeSummaryScreen>();
            Assert.False(Manager.GameWon);
            Assert.Equal(new[] { 1, 0 }, new[] { "TotalTryEvacuations", "SuccessfulEvacuations" }.Select(Global.GetData));
            Assert.True(screen.gameObject.activeSelf);
            // The book was not collected, so its icon keeps a null sprite.
            Assert.Equal(new[] { radio.handSprite, null }, screen.itemIcons.Select(i => i.sprite));
            Assert.Equal(("0", "3"), (screen.soupNumber.text, screen.resourceIcons[0].amount.text));
            // The null-conditional yields null for the second crew slot, which has no sprite since
            // only Anna joined.
            Assert.Equal(new[] { "captain", "anna", null }, new[] { screen.captainIcon, screen.crewIcons[0], screen.crewIcons[1] }.Select(i => i.sprite?.name));
            // On a loss the survive button is hidden and focus goes to the replay button.
            Assert.False(screen.SurviveButton.gameObject.activeSelf);
            Assert.Same(screen.ReplayButton.gameObject, EventSystem.current.currentSelectedGameObject);

            foreach (var (button, scene) in new (System.Action, string)[] { (screen.OnSurvive, "Survival"), (screen.OnRestart, "Scavenge_start"), (screen.OnMenu, "Menu") })
            {
                // Clearing the private loading flag before each press makes every button start
                // from a state where no load is in progress.
                Set(Loading, "_currentlyLoading", false);
                button();
                Assert.Equal(scene, Loading.SceneBeingLoaded);
            }
        }

        [Fact]
        public void TheTutorialShipRunsItsTasksInTurnWithHintsAndAWinCompletesIt()
        {
            var radio = ItemData("radio", Thing("radio"), 1, RoomType.ScienceRoom);
            var book = ItemData("book", Thing("book"), 1, RoomType.Bathroom);
            var scrap = Scrap(RoomType.Bathroom);
            Ship(0, Entry(radio), Entry(book), Entry(scrap));
            var log = new List<string>();
            // Each task is made as a named child of the driver, configured, and hooked so its
            // Started and Finished events are logged as "<name> <event>".
            T Task<T>(Transform driver, System.Action<T> set) where T : ScavengeTutorialTask
            {
                var task = Child<T>(driver, typeof(T).Name);
                set(task);
                task.EventHub.Add((t, e) => log.Add(t.name + " " + e.Event));
                return task;
            }
            Tutorial(radio,
                d => Task<MovementTask>(d, t => t.DelayChecking = 0.5f),
                d => Task<PickUpTask>(d, t => { t.Items = new List<ScavangeItemData> { radio }; t.Hints = new List<ScavengeTutorialHint> { new ScavengeTutorialHint { Time = 0.2f, Duration = 60f, TextLoc = "Pick it up" } }; }),
                d => Task<PickUpTaskMultiple>(d, t => t.Items = new List<ScavangeItemData> { book, scrap }),
                d => Task<AirlockDropTask>(d, t => { }),
                d => Task<WaitTask>(d, t => t.Duration = 0.5f));
            // Ship seed 0 with the tutorial flag makes the tutorial scene part of the ship, as the
            // check on TutorialSleeping shows.
            Scavenge(tutorial: true, hunt: 2f);
            Services();
            RunUntil(ScavengeState.Tutorial);

            Assert.Same(Driver.SpawnPoint, Players.PlayerController.transform.parent);
            Assert.Contains(Generator.GetScavangeScenes(), s => s.name == "TutorialSleeping");
            // The radio sits on the driver's first spawn point, the one passed to Tutorial.
            Assert.Same(Driver.SpawnPoints[0], Spot(radio));
            Collect(book);
            // Collecting the book before its task is active leaves the hands empty.
            Assert.False(Hands.IsHoldingSomething());
            // Moving for a while and then stopping satisfies the movement task after its 0.5
            // delay, which starts the pick-up task and, after 0.2, its hint.
            Input.SetAxis(RGSceneActionType.Horizontal, 1f);
            Steps(10, 0.1f);
            Input.SetAxis(RGSceneActionType.Horizontal, 0f);
            Steps(5, 0.1f);
            Assert.Equal("Pick it up", Driver.HintAnnouncer._hintText.text);
            Collect(radio);
            Collect(book);
            Collect(scrap);
            Pod.SendMessage("OnTriggerEnter", Players.PlayerController.GetComponent<Collider>());
            Press(RGSceneActionType.Collect);
            RunUntil(ScavengeState.Summary);

            // Each success starts the next task before its own Finished event.
            Assert.Equal(new[] { "MovementTask Started", "PickUpTask Started", "MovementTask Finished", "PickUpTaskMultiple Started", "PickUpTask Finished",
                "AirlockDropTask Started", "PickUpTaskMultiple Finished", "WaitTask Started", "AirlockDropTask Finished", "WaitTask Finished" }, log.Take(10));
            Assert.True(Manager.GameWon);
            // A win during the tutorial marks it completed.
            Assert.True(Manager.TutorialCompleted.Value);
        }

        [Fact]
        public void HandlersHearTheirEventThroughTheGlobalHubsAndRunTheirActionsAfterTheDelay()
        {
            var sparks = EngineLoop.CreatePrefab("Sparks", go => go.AddComponent<PoolableParticleSystem>().With(p => { p.PoolName = "Sparks"; p.ParticleSystem = go.AddComponent<ParticleSystem>(); }));
            var pool = new GameObject("Pool");
            pool.SetActive(false);
            // The pool holds one Sparks instance, enough for the test to find a single particle
            // system after the first burst.
            pool.AddComponent<ParticleSystemPool>().Entries = new List<ParticleSystemEntry> { new ParticleSystemEntry { Name = "Sparks", Prefab = sparks.GetComponent<PoolableParticleSystem>(), Count = 1 } };
            pool.SetActive(true);
            var item = Object.Instantiate(CratePrefab, new Vector3(3, 0, 0), Quaternion.identity).GetComponent<ScavengeItem>();
            var captain = new GameObject("Captain").AddComponent<ActorBrain>();
            captain.transform.position = new Vector3(0, 0, 7);
            var heard = new List<string>();
            // The handlers stay inactive while configured so their fields are set before Awake,
            // then are activated together.
            var handlers = new GameObject("OnPickUp");
            handlers.SetActive(false);
            var call = handlers.AddComponent<UnityEventAction>().With(a => { a.action = new UnityEvent(); a.action.AddListener(() => heard.Add("action")); });
            var burst = handlers.AddComponent<PoolableParticleBurstAction>().With(a => { a.PoolName = "Sparks"; a.EffectTarget = EffectTarget.Actor; });
            // The item handler reacts only to PickUpSuccess and waits 0.5 before running both
            // actions; the actor handler runs the burst at once.
            handlers.AddComponent<ActionOnScavengeItemEvent>().With(h => { h.ListenToAllActors = true; h.Event = ScavengeItemEvents.PickUpSuccess; h.Delay = 0.5f; h.Actions = new List<EventAction> { call, burst }; });
            handlers.AddComponent<ActionOnActorEvent>().With(h => { h.ListenToAllActors = true; h.Event = ActorEvents.PickUpSuccess; h.Delay = 0f; h.Actions = new List<EventAction> { burst }; });
            handlers.SetActive(true);
            Steps(3);

            // AboutToPickUp matches no handler, so it must trigger nothing.
            item.EventHub.Invoke(item, new EventHubArgument<ScavengeItemEvents>(ScavengeItemEvents.AboutToPickUp));
            item.EventHub.Invoke(item, new EventHubArgument<ScavengeItemEvents>(ScavengeItemEvents.PickUpSuccess));
            captain.EventHub.Invoke(captain, new ActorEventsArgs(ActorEvents.PickUpSuccess));
            Steps(5, 0.05f);
            // The short steps stay inside the item handler's delay, so only the immediate actor
            // burst has fired.
            Assert.Empty(heard);
            // The actor burst is placed at the captain's position (0, 0, 7).
            Assert.Equal(captain.transform.position, Object.FindObjectsOfType<PoolableParticleSystem>().Single().transform.position);
            Steps(10, 0.05f);
            Assert.Equal(new[] { "action" }, heard);
            // After the delay the item handler's action and burst have both run, the burst at the
            // crate's position (3, 0, 0).
            Assert.Contains(Object.FindObjectsOfType<PoolableParticleSystem>(), fx => fx.transform.position == item.transform.position);
        }

        [Fact]
        public void TheCameraFollowsWithItsSettingsFieldsAndSpritesFaceItInDepthOrder()
        {
            var player = new GameObject("Player").transform;
            player.position = new Vector3(4, 0, 2);
            // The MainCamera tag makes this the camera other components find as the main one.
            var rig = new GameObject("Main Camera") { tag = "MainCamera" };
            // The rig stays inactive until every control has its settings component and input
            // fields set by name.
            rig.SetActive(false);
            var camera = rig.AddComponent<Camera>();
            var follow = rig.AddComponent<CameraFollow>().With(f => Set(f, "_followedObject", player.gameObject));
            var settings = rig.AddComponent<CameraSettingsControl>().With(c => { c.Camera = camera; c.Follow = follow; });
            var fields = new (MonoBehaviour control, string[] names, string[] values)[]
            {
                (rig.AddComponent<SetCameraFov>(), new[] { "_input" }, new[] { "45" }),
                (rig.AddComponent<SetCameraSpeed>(), new[] { "_input" }, new[] { "5" }),
                (rig.AddComponent<SetCameraOffset>(), new[] { "_x", "_y", "_z" }, new[] { "0", "8", "-6" }),
                (rig.AddComponent<SetCameraRotation>(), new[] { "_x", "_y", "_z" }, new[] { "30", "0", "0" }),
            };
            var inputs = new List<(InputField, string)>();
            foreach (var (control, names, values) in fields)
            {
                Set(control, "_cameraSettingsControl", settings);
                // Each named field gets its own child input field, paired with the text it will
                // receive later.
                for (int i = 0; i < names.Length; i++) { var f = Child<InputField>(rig.transform, names[i]); Set(control, names[i], f); inputs.Add((f, values[i])); }
            }
            rig.SetActive(true);
            new GameObject("Billboards").AddComponent<BillboardSystem>();
            var sprite = new GameObject("Crate");
            sprite.SetActive(false);
            sprite.transform.position = new Vector3(1, 1, 1);
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<SpriteZOrder>();
            Set(sprite.AddComponent<Billboard>(), "TopObject", sprite.transform);
            sprite.SetActive(true);
            // The visibility message is sent by hand so the billboard registers as if the camera
            // saw it.
            sprite.SendMessage("OnBecameVisible");
            // Texts are typed after activation so the controls react to the change as they would
            // to user input.
            foreach (var (field, value) in inputs) field.text = value;
            // 120 steps give the follow camera time to close in on its target.
            Steps(120);

            Assert.Equal((45f, 5f, new Vector3(0, 8, -6)), (camera.fieldOfView, follow.Speed, follow.Offset));
            Assert.Equal(30f, rig.transform.rotation.eulerAngles.x, 3);
            // The camera settles at the player plus the offset: (4, 0, 2) + (0, 8, -6) = (4, 8,
            // -4), within two decimals.
            Assert.Equal(0f, Vector3.Distance(player.position + follow.Offset, rig.transform.position), 2);
            // The billboard turns the sprite's new parent to face the camera with the same
            // rotation.
            Assert.Equal(0f, Vector3.Distance(rig.transform.rotation.eulerAngles, sprite.transform.parent.rotation.eulerAngles), 2);
            // The sprite is regrouped under a parent named with the GRP_ prefix and its own name.
            Assert.Equal("GRP_Crate", sprite.transform.parent.name);
            Assert.Equal(-20, sprite.GetComponent<SpriteRenderer>().sortingOrder);
        }
    }
}
