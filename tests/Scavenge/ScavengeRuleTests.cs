/*
 * Small scavenge scenes are built by hand and the engine loop is stepped by hand to check ship
 * generation, soup dropping, collecting, a failed tutorial run, event handlers, timed and random
 * actions, doors, shadows, camera transparency, replay reloading, invoked effects, post-process
 * quality levels and priority spawn points. Most tests create objects inactive, set their
 * serialized fields by reflection, then activate them, so the fields are already in place when the
 * objects wake. They then step the loop and assert on logged errors, object counts and states. The
 * ship, manager, hands, crew, stock and error list come from the shared base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine.PostFX;
using RG.Lanterix.Scavenge;
using Rewired;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using Xunit;

namespace Lanterix.Tests.Scavenge
{
    /// <summary>The rules, branches and error paths the scavenge jobs rest on.</summary>
    public class ScavengeRuleTests : ScavengeWorld
    {
        /// <summary>
        /// Seed 0 is expected to log that its room order cannot fit (six room types listed) and
        /// leave three scenes; seed -1 is expected to find a fitting order and yield ten scenes.
        /// </summary>
        [Fact]
        public void ARoomSeedWhoseOrderCannotFitLoadsNoRoomsAndANegativeOneFindsAnOrderThatFits()
        {
            // GenerateShip is a coroutine, so it only advances as the loop is stepped; thirty
            // steps are given for it to finish.
            Ship(0).StartCoroutine(Generator.GenerateShip());
            Steps(30);
            Assert.Contains("Can not generate ship for this seed. Seed 0 : Rooms Bathroom : SleepingQuaters : ScienceRoom : EngineeringRoom : CommandCentre : Cafeteria :  RoomTypes : 6", Errors);
            Assert.Equal(new[] { "Untitled", "ModuleL", "ModuleR" }, Generator.GetScavangeScenes().Select(s => s.name));

            // The reset starts a new world for the second seed, so the slots are emptied and the
            // two event hubs are created again before generating.
            EngineLoop.Reset();
            Slots.Clear();
            new GameObject("Hubs").With(h => { h.AddComponent<GlobalEventHubResolver>(); h.AddComponent<GlobalScavengeItemEventsHub>(); });
            Ship(-1).StartCoroutine(Generator.GenerateShip());
            Steps(30);
            var bathroom = Object.FindObjectsOfType<Room>().Single(r => r.name.StartsWith("Room_Bathroom"));
            // The failed list for seed 0 began with Bathroom, and here the bathroom is expected
            // away from the first slot.
            Assert.NotEqual(Slots[0].transform.position, bathroom.transform.position);
            Assert.Equal(10, Generator.GetScavangeScenes().Count);
        }

        /// <summary>
        /// The inside spot's own soup blocks drops while it can be collected. Once it cannot,
        /// player bumps drop soups up to the limit of 2. Other bumps drop nothing. A reset removes
        /// the dropped soups.
        /// </summary>
        [Fact]
        public void ASoupMachineDropsSoupsOnlyWithoutItsOwnUpToItsLimitUntilReset()
        {
            Ship(4);
            // The machine places dropped soups through this standard spawn point prefab.
            var pointPrefab = EngineLoop.CreatePrefab("SoupPoint", go => go.AddComponent<RuntimeItemSpawnPoint>().SpawnType = ESpawnPointType.Standard);
            var machine = new GameObject("SoupMachine");
            machine.SetActive(false);
            var drop = machine.AddComponent<DropSoup>();
            Set(drop, "_itemSpawnPoint", pointPrefab.GetComponent<ItemSpawnPoint>());
            Set(drop, "_soup", Soup);
            Set(drop, "_maxSoupsToDrop", 2);
            var inside = Child<RuntimeItemSpawnPoint>(drop, "Inside");
            machine.SetActive(true);
            // One step lets the newly active machine run its first frame before its inside spot is
            // filled.
            EngineLoop.Step();
            inside.AssignItem(Soup);
            // The bumping object carries a PlayerController; the crate collision below has none
            // and is expected to drop nothing.
            var bump = new Collision(new GameObject("Player").With(p => p.AddComponent<PlayerController>()).AddComponent<SphereCollider>());
            // This counts every soup item in the scene, including the one inside the machine.
            int Soups() => Object.FindObjectsOfType<ScavengeItem>().Count(i => i.ScavengeItemData == Soup);

            // The machine still holds its own collectable soup, so this bump is expected to add
            // nothing: the count stays at 1.
            machine.SendMessage("OnCollisionEnter", bump);
            Assert.Equal(1, Soups());
            inside.Item.CanBeCollected = false;
            // Three bumps against a limit of 2 give 1 + 2 = 3 soups; the third bump and the crate
            // add none.
            for (int i = 0; i < 3; i++) machine.SendMessage("OnCollisionEnter", bump);
            machine.SendMessage("OnCollisionEnter", new Collision(new GameObject("Crate").AddComponent<SphereCollider>()));
            Assert.Equal(3, Soups());

            // The reset and a step remove the two dropped soups (3 back to 1), and a new bump
            // drops one again.
            drop.ResetDroppedSoups();
            EngineLoop.Step();
            Assert.Equal(1, Soups());
            machine.SendMessage("OnCollisionEnter", bump);
            Assert.Equal(2, Soups());
        }

        /// <summary>
        /// Picking up the anvil fails for lack of hands, and picking up anna fails because the crew
        /// is full. Pressing Collect with nothing in range also fails. Both items stay in place.
        /// </summary>
        [Fact]
        public void CollectRefusesAnItemTooHeavyForTheHandsACrewMemberOverFourAndNothingInRange()
        {
            // The anvil's 5 is above the four hands the last assertion counts, so picking it up is
            // expected to fail for lack of hands.
            var anvil = ItemData("anvil", Thing("anvil"), 5, RoomType.ScienceRoom);
            var anna = CrewMember("anna", RoomType.Cafeteria);
            Ship(4, Entry(anvil), Entry(anna));
            Scavenge();
            RunUntil(ScavengeState.Exploration);
            var events = new List<ActorEvents>();
            // Only failure events and the no-space event are recorded, in the order they are
            // raised.
            GlobalEventHubResolver.I.GetEventHub<ActorBrain>().EventHub.Add((a, e) => { if (e.Event.ToString().Contains("Fail") || e.Event == ActorEvents.Crew_NoSpaceLeft) events.Add(e.Event); });
            // Three added members, plus one already counted, make the four that the final
            // assertion expects; with anna that would be five.
            for (int i = 0; i < 3; i++) Crew.AddCharToList(Person("crew" + i, false));
            var collider = Players.PlayerController.GetComponent<Collider>();
            var hand = new List<HandUIEvents>();
            Hands.GetComponentInChildren<HandUI>().EventHub.Add((h, e) => hand.Add(e.Event));

            Collect(anvil);
            // A red outline marks the item that was refused.
            Assert.Equal(Color.red, Spot(anvil).Item.outline.color);
            Collect(anna);
            // Leaving both trigger zones means nothing is in range when Collect is pressed.
            Spot(anvil).SendMessage("OnTriggerExit", collider);
            Spot(anna).SendMessage("OnTriggerExit", collider);
            Press(RGSceneActionType.Collect);
            Steps(10, 0.1f);

            Assert.Equal(new[] { ActorEvents.PickUpFail_NotEnoughHands, ActorEvents.Crew_NoSpaceLeft, ActorEvents.PickUpFail_NoItemAvailable }, events);
            Assert.True(Spot(anvil).IsItemAvailable && Spot(anna).IsItemAvailable);
            // The hand UI hears the two pick-up failures but not the crew's no-space event.
            Assert.Equal(new[] { HandUIEvents.PickUpFail_NotEnoughHands, HandUIEvents.PickUpFail_NoItemAvailable }, hand);
            Assert.Equal((4, 4), (Hands.AvailableHands, Crew.GetCharacterCount()));
        }

        /// <summary>
        /// The radio is taken in the tutorial, then the book and scrap in a two-second hunt. The
        /// run is then expected to fail back to the tutorial. On replay the book is shown again,
        /// the metal is gone, the hands are empty and the tutorial is not completed.
        /// </summary>
        [Fact]
        public void AFailedTutorialRunRestoresWhatWasPickedUpClearsTheStockAndPlaysTheHuntAgain()
        {
            var radio = ItemData("radio", Thing("radio"), 1, RoomType.ScienceRoom);
            var book = ItemData("book", Thing("book"), 1, RoomType.Bathroom);
            var scrap = Scrap(RoomType.Bathroom);
            Ship(0, Entry(radio), Entry(book), Entry(scrap));
            // The tutorial's pick-up task asks for the radio, so collecting it moves the run on to
            // the hunt.
            Tutorial(radio, d => Child<PickUpTask>(d, "PickUp").With(t => t.Items = new List<ScavangeItemData> { radio }));
            Scavenge(tutorial: true, hunt: 2f);
            var events = new List<ScavengeManagerEvents>();
            Manager.EventHub.Add((m, e) => events.Add(e.Event));
            RunUntil(ScavengeState.Tutorial);
            // A 0.3 s wait with no hints becomes the failure flow; it is added once the tutorial
            // state is reached.
            Driver.FailFlowTasks.Add(Child<WaitTask>(Driver, "Wait").With(t => { t.Duration = 0.3f; t.Hints = new List<ScavengeTutorialHint>(); }));
            // The book's item is kept before pickup, so the test can later check that it is shown
            // again.
            var bookItem = Spot(book).Item;
            Collect(radio);
            RunUntil(ScavengeState.Hunt);
            Collect(book);
            Collect(scrap);
            RunUntil(ScavengeState.Tutorial);
            // The scrap's 3 metal is counted here, before the restart clears the stock.
            Assert.Equal(3, Stock.GetResourceValue(Metal));
            RunUntil(ScavengeState.Hunt);

            // Hunt-start events are skipped because the hunt starts again right after the restart.
            Assert.Equal(ScavengeManagerEvents.TutorialRestart, events.Last(e => e != ScavengeManagerEvents.StartedvHunt));
            Assert.True(bookItem.gameObject.activeSelf);
            Assert.False(book.survivalItemRef.BaseRuntimeData.IsAvailable);
            Assert.True(radio.survivalItemRef.BaseRuntimeData.IsAvailable);
            Assert.Equal(0, Stock.GetResourceValue(Metal));
            Assert.False(Hands.IsHoldingSomething());
            Assert.False(Manager.TutorialCompleted.Value);
        }

        /// <summary>
        /// Each action made here appends its name to heard when invoked.
        /// </summary>
        EventAction Action(GameObject go, List<string> heard, string name) =>
            go.AddComponent<UnityEventAction>().With(a => { a.action = new UnityEvent(); a.action.AddListener(() => heard.Add(name)); });

        /// <summary>
        /// Raises an event on the item's own hub, as the item does.
        /// </summary>
        static void Raise(ScavengeItem item, ScavengeItemEvents e) => item.EventHub.Invoke(item, new EventHubArgument<ScavengeItemEvents>(e));

        /// <summary>
        /// Each entry's own event list picks its actions, so AboutToPickUp and PickUpSuccess both
        /// run take, NotEnoughHands runs fail, and None runs nothing. The other crate is filtered
        /// out, and nothing runs after the handler is destroyed.
        /// </summary>
        [Fact]
        public void AMultipleHandlerRunsEachEventsOwnActionsOnceForTheSendersItsFilterLetsThroughUntilDestroyed()
        {
            var mine = Object.Instantiate(CratePrefab).GetComponent<ScavengeItem>();
            var other = Object.Instantiate(CratePrefab).GetComponent<ScavengeItem>();
            var heard = new List<string>();
            var go = new GameObject("Handlers");
            // The object is inactive so the handler's actions and filter are in place before it
            // wakes.
            go.SetActive(false);
            var take = Action(go, heard, "take");
            var fail = Action(go, heard, "fail");
            var handler = go.AddComponent<ActionOnScavengeItemEventMultiple>().With(h =>
            {
                h.ListenToAllActors = true;
                h.Delay = 0f;
                h.Event = ScavengeItemEvents.PickUpSuccess;
                h.Actions = new List<ActionsMultipleScavengeItemEvents>
                {
                    new ActionsMultipleScavengeItemEvents { Events = new List<ScavengeItemEvents> { ScavengeItemEvents.PickUpSuccess, ScavengeItemEvents.AboutToPickUp }, Actions = new List<EventAction> { take } },
                    new ActionsMultipleScavengeItemEvents { Events = new List<ScavengeItemEvents> { ScavengeItemEvents.PickUpFail_NotEnoughHands }, Actions = new List<EventAction> { fail } },
                };
            });
            go.AddComponent<OnlyFrom>().Sender = mine;
            go.SetActive(true);
            // The activated handler gets two frames to start before events are raised.
            Steps(2);

            foreach (var e in new[] { ScavengeItemEvents.AboutToPickUp, ScavengeItemEvents.PickUpSuccess, ScavengeItemEvents.PickUpFail_NotEnoughHands, ScavengeItemEvents.None }) Raise(mine, e);
            Raise(other, ScavengeItemEvents.PickUpSuccess);
            Assert.Equal(new[] { "take", "take", "fail" }, heard);

            Object.Destroy(handler);
            EngineLoop.Step();
            Raise(mine, ScavengeItemEvents.PickUpSuccess);
            Assert.Equal(3, heard.Count);
        }

        /// <summary>
        /// This filter passes only events whose sender is the given item.
        /// </summary>
        class OnlyFrom : EventFilters<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents>
        {
            public ScavengeItem Sender;
            public override bool IsMatch(ScavengeItem sender, EventHubArgument<ScavengeItemEvents> args) => sender == Sender;
        }

        /// <summary>
        /// An interval of 0.5 and a duration of 2 give four ticks within five seconds. A duration
        /// of 0 repeats until stopped: three more ticks come before the stop and none after, for 7
        /// in all. The random pick with removal uses a, then b, then has none left.
        /// </summary>
        [Fact]
        public void ARepeatRunsEachIntervalForItsDurationOrUntilStoppedAndARandomPickUsesEachActionOnce()
        {
            var heard = new List<string>();
            var go = new GameObject("Actions");
            var repeat = go.AddComponent<RepeatAction>().With(r => { r.NewInterval = 0.5f; r.NewDuration = 2f; r.Actions = new List<EventAction> { Action(go, heard, "tick") }; });
            repeat.Invoke();
            Steps(20, 0.25f);
            // Twenty steps of 0.25 s is five seconds, well past the two-second duration.
            Assert.Equal(4, heard.Count);

            repeat.NewDuration = 0f;
            repeat.Invoke();
            Steps(4, 0.25f);
            go.AddComponent<StopActionAction>().With(s => s.Actions.Add(repeat)).Invoke();
            Steps(8, 0.25f);
            Assert.Equal(7, heard.Count);

            heard.Clear();
            var pick = go.AddComponent<InvokeRandomActionAction>().With(r => { r.RemoveAfterUse = true; r.Actions = new List<EventAction> { Action(go, heard, "a"), Action(go, heard, "b") }; });
            for (int i = 0; i < 3; i++) pick.Invoke();
            Assert.Equal(new[] { "a", "b" }, heard);
            // The third pick finds the list emptied by RemoveAfterUse and logs this error.
            Assert.Contains("No actions defined.", Errors);
        }

        /// <summary>
        /// With open and closed times of 1 s, the damaged door is expected in its opening clip at
        /// 1.5 s and in its closing clip at 3 s. The working door follows the player in and out.
        /// The non-working door plays none of the listed clips.
        /// </summary>
        [Fact]
        public void WorkingDoorsOpenForWhoEntersDamagedOnesCycleByThemselvesAndClosedOnesStayShut()
        {
            SpaceDoors Doors(DoorOperationalState state)
            {
                var go = new GameObject(state.ToString());
                go.SetActive(false);
                go.AddComponent<Animator>();
                var doors = go.AddComponent<SpaceDoors>();
                doors.doorOperational = state;
                doors.doorA = go.AddComponent<MeshRenderer>();
                doors.doorB = Child<MeshRenderer>(doors, "B");
                doors.lightsA = new[] { Child<SpriteRenderer>(doors, "A0"), Child<SpriteRenderer>(doors, "A1") };
                doors.lightsB = new[] { Child<SpriteRenderer>(doors, "B0"), Child<SpriteRenderer>(doors, "B1") };
                doors.closedTime = doors.openedTime = 1f;
                // The private materials list is filled by reflection with one entry per
                // operational state, naming its clips after the state, as in WorkingOpen.
                var field = typeof(SpaceDoors).GetField("materials", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                var list = (IList)Activator.CreateInstance(field.FieldType);
                foreach (DoorOperationalState s in Enum.GetValues(typeof(DoorOperationalState)))
                {
                    var m = Activator.CreateInstance(field.FieldType.GetGenericArguments()[0]);
                    Set(m, "state", s);
                    Set(m, "DoorOpeningClipName", s + "Open");
                    Set(m, "DoorClosingClipName", s + "Close");
                    list.Add(m);
                }
                field.SetValue(doors, list);
                go.SetActive(true);
                return doors;
            }
            // Returns the listed clip the animator is in, or null when it is in none of them.
            string Clip(SpaceDoors d) => new[] { "WorkingOpen", "WorkingClose", "DamagedOpen", "DamagedClose", "NonWorkingOpen" }.FirstOrDefault(c => d.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(c));
            var working = Doors(DoorOperationalState.Working);
            var damaged = Doors(DoorOperationalState.Damaged);
            var shut = Doors(DoorOperationalState.NonWorking);
            var player = new GameObject("Player").AddComponent<SphereCollider>();
            // One step lets the three doors start before the player enters.
            EngineLoop.Step();

            working.SendMessage("OnTriggerEnter", player);
            shut.SendMessage("OnTriggerEnter", player);
            Steps(6, 0.25f);
            Assert.Equal(("WorkingOpen", "DamagedOpen", null), (Clip(working), Clip(damaged), Clip(shut)));
            Assert.True(damaged.lightsA.All(l => l.enabled));
            working.SendMessage("OnTriggerExit", player);
            Steps(6, 0.25f);
            Assert.Equal(("WorkingClose", "DamagedClose"), (Clip(working), Clip(damaged)));
        }

        /// <summary>
        /// An actor at (2,3,4) with a shadow offset of 0.5 on x is expected to put the shadow at
        /// (2.5, 0.01, 4). The shadow is expected at 1/1.9 scale for that height and rotated 90
        /// degrees on x to lie flat.
        /// </summary>
        [Fact]
        public void AShadowStaysOnTheFloorUnderItsActorAndShrinksWithItsHeight()
        {
            var actor = new GameObject("Actor");
            actor.SetActive(false);
            var shadow = new GameObject("Shadow").transform;
            shadow.SetParent(actor.transform);
            shadow.localPosition = new Vector3(0.5f, 0, 0);
            actor.AddComponent<ShadowForActor>().shadow = shadow.gameObject;
            actor.SetActive(true);
            EngineLoop.Step();

            actor.transform.position = new Vector3(2, 3, 4);
            Steps(2);
            Assert.Equal(0f, Vector3.Distance(new Vector3(2.5f, 0.01f, 4), shadow.position), 4);
            Assert.Equal(1f / 1.9f, shadow.localScale.x, 4);
            Assert.Equal(90f, shadow.eulerAngles.x, 3);
        }

        /// <summary>
        /// From (0,10,-10) to the player at the origin is about 14.1, within the ray length of 20.
        /// The crate at (0,5,-5) sits on that line and turns half transparent. Moved out to x = 20,
        /// it returns to full alpha.
        /// </summary>
        [Fact]
        public void WhatStandsBetweenTheCameraAndThePlayerTurnsTransparentWhileItDoes()
        {
            Ship(4);
            var camera = new GameObject("Camera");
            camera.SetActive(false);
            camera.transform.position = new Vector3(0, 10, -10);
            var transparency = camera.AddComponent<CameraTransparency>();
            Set(transparency, "_raycastOrigin", camera.transform);
            Set(transparency, "_raycastLength", 20f);
            camera.SetActive(true);
            var player = new GameObject("Player").transform;
            transparency.SetTarget(player);
            var crate = new GameObject("Crate") { tag = "Enviroment" };
            crate.transform.position = new Vector3(0, 5, -5);
            crate.AddComponent<SphereCollider>().radius = 1f;
            var fade = crate.AddComponent<CameraTransparencyObject>();
            var renderer = crate.AddComponent<MeshRenderer>();
            renderer.material = new Material();

            Steps(2);
            Assert.True(fade.IsTransparent);
            Assert.Equal(0.5f, renderer.material.GetColor("_Color").a);
            crate.transform.position = new Vector3(20, 5, -5);
            Steps(30);
            Assert.False(fade.IsTransparent);
            Assert.Equal(1f, renderer.material.GetColor("_Color").a);
        }

        /// <summary>
        /// Restarting from the summary screen reloads the scavenge; once loading ends, the scavenge
        /// bundle is expected to be loaded.
        /// </summary>
        [Fact]
        public void ReplayLeavesTheScavengeSceneWithItsBundleSoTheScavengeLoadsAgain()
        {
            Object.Instantiate(LanterixPlayer.StartupScene.GameManagerPrefab(LanterixPlayer.GameData.Create()));
            // This builder makes what the Scavenge_start scene holds when that scene is loaded.
            EngineLoop.SceneBuilders["Scavenge_start"] = () =>
            {
                new GameObject("Hubs").With(h => { h.AddComponent<GlobalEventHubResolver>(); h.AddComponent<GlobalActorEventsHub>(); h.AddComponent<GlobalScavengeItemEventsHub>(); h.AddComponent<GlobalScavengeManagerEventsHub>(); });
                Ship(0);
                Scavenge();
            };
            var loading = RG.Lanterix.Common.GameManager.Instance.LoadingManager;
            RG.Lanterix.Common.GameManager.Instance.StartScavenge();
            // Up to 600 steps of 0.1 s (sixty seconds) are allowed for loading to finish.
            for (int i = 0; i < 600 && loading.CurrentlyLoading; i++) EngineLoop.Step(0.1f);

            Manager.ScavengeSummaryScreen.AddComponent<ScavengeSummaryScreen>().OnRestart();
            for (int i = 0; i < 600 && loading.CurrentlyLoading; i++) EngineLoop.Step(0.1f);
            Assert.False(loading.CurrentlyLoading);
            Assert.True(RG.Lanterix.Common.StorageManager.IsBundleLoaded("scavenge"));
        }

        /// <summary>
        /// One Invoke runs all five actions for the captain: the burst plays, the position lands in
        /// x 5 to 6, both post-process components take the profile, the pad vibrates at 0.8 and the
        /// animator plays Shake. The burst's object is expected to be off once it has finished.
        /// </summary>
        [Fact]
        public void InvokedActionsBurstParticlesMoveSwapThePostProcessAnimateAndShakeTheActorsGamepad()
        {
            var go = new GameObject("Actions");
            var burst = Child<ParticleSystem>(go.transform, "Burst").With(p => { var main = p.main; main.loop = false; main.duration = 1f; p.gameObject.SetActive(false); });
            var fx = new GameObject("PostFX");
            var (behaviour, cinemachine, profile) = (fx.AddComponent<PostProcessingBehaviour>(), fx.AddComponent<CinemachinePostFX>(), Data<PostProcessingProfile>());
            var all = go.AddComponent<InvokeActionsAction>().With(a => a.Actions = new List<EventAction>
            {
                go.AddComponent<ParticleBurstAction>().With(b => b.ParticleSystem = burst),
                go.AddComponent<SetRandomPositionAction>().With(b => { b.useX = true; b.rangeX = new RG.Lanterix.Scavenge.Range(5, 6); }),
                go.AddComponent<SwapPostProcessAction>().With(b => { b.CinemachinePostFX = cinemachine; b.PostProcessingBehaviour = behaviour; b.ToProfile = profile; }),
                go.AddComponent<VibrateAction>().With(b => b.VibrationSetting = new VibrationSetting { MotorSpeed = 0.8f, Duration = 1f }),
                go.AddComponent<UnityAnimatorAction>().With(b => { b.Animator = go.AddComponent<Animator>(); b.AnimatorBlockToPlay = "Shake"; }),
            });
            // The pad gets an input before the invoke, so the captain's player has this joystick
            // to vibrate.
            var pad = ReInput.controllers.AddJoystick("Pad");
            Input.SetAxis(RGSceneActionType.Horizontal, 0f, pad);
            var captain = new GameObject("Captain").AddComponent<ActorBrain>();
            captain.Player = Input;

            all.Invoke(new EventActionArgs { Actor = captain });
            ReInput.controllers.RemoveJoystick(pad);
            Assert.True(burst.gameObject.activeSelf && burst.isPlaying);
            Assert.InRange(go.transform.position.x, 5f, 6f);
            Assert.Same(profile, behaviour.profile);
            Assert.Same(profile, cinemachine.m_Profile);
            Assert.Equal(0.8f, pad.GetVibration(0), 4);
            Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Shake"));
            Steps(90);
            Assert.False(burst.gameObject.activeSelf);
        }

        /// <summary>
        /// The selector is expected to pick the level named after the current quality level, not
        /// "None", as soon as it wakes.
        /// </summary>
        [Fact]
        public void ThePostProcessSettingsFollowTheQualityLevel()
        {
            var go = new GameObject("Camera");
            go.SetActive(false);
            var (behaviour, cinemachine) = (go.AddComponent<PostProcessingBehaviour>(), go.AddComponent<CinemachinePostFX>());
            var levels = new[] { "None", QualitySettings.names[QualitySettings.GetQualityLevel()] }.Select(n => new PostProcessSettingsLevel { Name = n, Profile = Data<PostProcessingProfile>() }).ToList();
            go.AddComponent<PostProcessSettingsSelector>().With(s => { s.Levels = levels; s.PostProcessingBehaviour = behaviour; s.CinemachinePostFX = cinemachine; });
            go.SetActive(true);
            Assert.Same(levels[1].Profile, behaviour.profile);
            Assert.Same(levels[1].Profile, cinemachine.m_Profile);
        }

        /// <summary>
        /// Assigning a crew member at a priority point records the point's preset room type as a
        /// room with characters.
        /// </summary>
        [Fact]
        public void APriorityCrewMemberIsRecordedInThePresetRoomType()
        {
            var mate = CrewMember("mate");
            Ship(0, Entry(mate));
            var point = new GameObject("Priority").AddComponent<PriorityItemSpawnPoint>();
            point.SpawnItem = mate;
            point.SpawnRoomType = RoomType.ScienceRoom;

            point.AssignItem();

            Assert.Equal(new[] { RoomType.ScienceRoom }, Generator.roomsWithCharacters);
        }
    }
}
