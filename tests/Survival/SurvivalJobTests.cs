/*
 * Tests for the jobs of the survival phase, built on SurvivalWorld's assets and helpers. Each test
 * creates its assets and characters, opens the survival scene with OpenSurvival (optionally
 * running a setup first), drives days with EndTheDay, and finally asserts that nothing was logged
 * to Errors. Counting events and counting days raise GlobalIntVariable counters, so the tests can
 * check how often and in what order each step ran. The continued-game test saves, resets and
 * reloads the same objects, and checks that all runtime state comes back.
 */
using System.Collections.Generic;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Survival
{
    /// <summary>The jobs of the survival phase (the mission's start, the end of day, a continued game, rations, crafting and expeditions), one test each.</summary>
    public class SurvivalJobTests : SurvivalWorld
    {
        /// <summary>
        /// Opening with a mission runs its configure and initial events (so the counter reaches 2)
        /// and activates its start deck. It sets the display day to 4 from _initialDay, hands the
        /// captaincy to anna even though ben was marked captain, and fires the end-of-day visuals
        /// listener registered for that mission once.
        /// </summary>
        [Fact]
        public void AMissionStartsTheSurvivalWithItsEventsDecksDayAndCaptain()
        {
            var counter = Asset<GlobalIntVariable>();
            var deck = Asset<Deck>(d => Set(d, "_survivalEvents", new SurvivalEventDeckArrayElement[0]));
            var mission = Asset<Mission>(m => Set(m, "_goals", new List<MedalReward>(), "_configureEvent", Counting<ReportEvent>(counter), "_initialEvent", Counting<ReportEvent>(counter),
                "_startDecks", Make<DeckList>(l => Set(l, "_decks", new List<Deck> { deck })), "_setInitialDay", true, "_initialDay", 4));
            // A character carrying a dead status is created first, so the captain choice has to
            // skip it.
            Person("dead").RuntimeData.AddStatus(Status("status_dead", dead: true));
            Character first = Person("anna"), second = Person("ben");
            second.RuntimeData.IsCaptain = true;
            int visuals = 0;
            // Registered on the visuals layer for this mission only; the expected count of 1 shows
            // that it ran when the mission started.
            EndOfDay.RegisterOnEndOfDay(() => visuals++, EndOfDayListenerList.VISUALS_LAYER, 100, mission);

            OpenSurvival(() => MissionManager.SetActualMission(mission));

            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
            Assert.Equal(2, counter.Value);
            Assert.True(deck.IsActive);
            Assert.Contains(deck, ActiveDecks.ActiveDecks);
            Assert.Equal(4, Day.DisplayDay);
            Assert.True(first.RuntimeData.IsCaptain);
            Assert.False(second.RuntimeData.IsCaptain);
            Assert.Same(mission, MissionManager.GetCurrentMission());
            Assert.Equal(1, visuals);
        }

        /// <summary>
        /// One end of day runs the report event scheduled for day 0 once and moves to day 2. It
        /// brings the day-1 event to the REPORT phase, shows "Day 2" on the obscurer, and calls the
        /// day-started listener once.
        /// </summary>
        [Fact]
        public void EndingTheDayRunsEveryStepInOrderAndStartsTheNextDay()
        {
            var reports = Asset<GlobalIntVariable>();
            var days = Asset<GlobalIntVariable>();
            Person("anna");
            OpenSurvival();
            SurvivalEvent tomorrow = CountingDay(days);
            Scheduler.ScheduleEvent(Counting<ReportEvent>(reports), 0, 0);
            // The event is scheduled for the next day so that its phase and counter show the
            // change of day.
            Scheduler.ScheduleEvent(tomorrow, 1, 1);
            int started = 0;
            EndOfDay.RegisterOnDayStarted(() => started++, EndOfDayListenerList.CHANGE_FINISHED, 0);

            EndTheDay();

            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
            Assert.Equal(2, Day.CurrentDay);
            Assert.Equal(1, reports.Value);
            Assert.Equal(2, days.Value);
            Assert.Equal(ELanterixEventPhase.REPORT, tomorrow.CurrentPhase);
            Assert.Equal("Day 2", DayManager.ObscurerText.text);
            Assert.Equal(1, started);
        }
    
        /// <summary>
        /// Sets up hurt and away statuses, an active deck, an enabled crater with no threats,
        /// resources, a planned expedition and a scheduled event with a guest. It then ends a day
        /// so the state is saved, resets everything and loads the survival save. Each value must
        /// come back into the same objects, with the planned expedition now ongoing.
        /// </summary>
        [Fact]
        public void AContinuedGameReadsTheEndOfDaySaveBackIntoTheSameObjects()
        {
            var days = Asset<GlobalIntVariable>();
            CharacterStatus hurt = Status("status_hurt");
            Character anna = Person("anna"), ben = Person("ben");
            var deck = Asset<Deck>(d => Set(d, "_survivalEvents", new SurvivalEventDeckArrayElement[0]));
            ExpeditionDestination crater = Destination(Trip(Asset<GlobalIntVariable>(), 3), new[] { Threat() }, enabled: false);
            Item rope = Craftable("item_rope", Cost(1, 1, 1), available: true);
            var mission = Asset<Mission>(m => Set(m, "_goals", new List<MedalReward>()));
            SurvivalEvent visit = CountingDay(days);
            visit.CharacterParameters.Add(new CharacterParameter { Name = "Guest" });
            OpenSurvival(() => MissionManager.SetActualMission(mission));
            anna.RuntimeData.AddStatus(hurt);
            deck.SetActive(true);
            // Enabled, and its threats cleared below, so that both differ from how the asset was
            // created and the load has to restore them.
            crater.SetEnabled(true);
            crater.Threats.Clear();
            Resources.RuntimeResources[0].Amount = 4;
            var plan = Expedition.RuntimeData.PlannedExpeditionData;
            (plan.ChosenDestination, plan.ExpeditionCharacter) = (crater, ben);
            plan.ExpeditionItems.Add(rope);
            // The plan starts at the end of the day, which is why ben comes back with status_away
            // and the rope is no longer available.
            Expedition.RuntimeData.IsPlanned = true;
            Scheduler.ScheduleEvent(visit, 1, 1, null, new List<CharacterParameter> { new CharacterParameter { Name = "Guest", Character = ben } });
            EndTheDay();
            LeaveSurvival();
            Save.ResetGame();
            // Cleared after saving, so only the load can put ben back as the guest.
            visit.CharacterParameters[0].Character = null;
            days.Value = 0;

            bool loaded = false;
            Storage.Load("survival", () => loaded = true);
            OpenSurvival();

            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
            Assert.True(loaded);
            Assert.Equal(new[] { anna, ben }, Crew.CharactersInGame);
            Assert.True(anna.RuntimeData.HasStatus("status_hurt") && ben.RuntimeData.HasStatus("status_away"));
            Assert.True(anna.RuntimeData.IsCaptain);
            Assert.True(deck.IsActive);
            Assert.True(crater.Enabled);
            Assert.Empty(crater.Threats);
            Assert.Equal(4, Resources.RuntimeResources[0].Amount);
            Assert.Same(mission, MissionManager.GetCurrentMission());
            var trip = Expedition.RuntimeData.OngoingExpeditionData;
            Assert.True(Expedition.RuntimeData.IsOngoing);
            Assert.Equal((crater, ben), (trip.ChosenDestination, trip.ExpeditionCharacter));
            Assert.Equal(new IItem[] { rope }, trip.ExpeditionItems);
            Assert.False(rope.RuntimeData.IsAvailable);
            Assert.Equal(2, Day.CurrentDay);
            Assert.Equal(2, days.Value);
            Assert.Same(ben, visit.GetCharacterParameterByName("Guest"));
        }

        /// <summary>
        /// Ticking "for all" and then unticking "for anna" plans one ration of soup, so 3 becomes
        /// 2. At the end of the day, ben's food need ends 0.3 higher than anna's (0.4 against 0.1),
        /// which is the soup's food value. Only anna turns hungry, which fires the status event
        /// with her as StatusCharacter, and afterwards the rations and the toggle are cleared.
        /// </summary>
        [Fact]
        public void RationsAreGivenByTheTogglesAndEatenAtTheEndOfDayWhenNeedsAndStatusesChange()
        {
            CharacterNeed food = Need("need_food");
            CharacterStatus hungry = Status("status_hungry");
            var onHungry = Counting<SystemStatusEvent>(Asset<GlobalIntVariable>(), typeof(OnStatusNode));
            // The status event gets the character parameter that the status system fills in, so
            // the test can read back who turned hungry.
            onHungry.CharacterParameters.Add(new CharacterParameter { Name = SystemStatusEvent.CHARACTER_STATUS_EVENT_PARAMETER_NAME });
            var behaviours = new[] { New<CharacterStatusBehaviour>("_status", hungry, "_onStatusEnterEvent", onHungry) };
            Character anna = Person("anna", new[] { NeedOf(food, 0.3f, -0.2f, hungry) }, behaviours);
            Character ben = Person("ben", new[] { NeedOf(food, 0.3f, -0.2f, hungry) }, behaviours);
            ConsumableRemedium soup = Consumable("item_food", 3, (food, 0.3f));
            OpenSurvival();
            // The view's fields are set by reflection, including an empty array of the private
            // nested SItemValueLabel type, so it works with no labels.
            RationingView annasView = Add<RationingView>("Rationing anna", v => Set(v, "_characterList", Crew, "_rationingData", Rationing,
                "_endOfDayListenerList", EndOfDay, "_rationingListenerList", RationingListeners, "_rationingManager", RationingManager,
                "_characterIndex", 0, "_rationToggles", new List<RationingViewRationToggleController>(), "_itemValueLabels", System.Array.CreateInstance(typeof(RationingView).GetNestedType("SItemValueLabel", System.Reflection.BindingFlags.NonPublic), 0)));
            Toggle forAnna = RationToggle(annasView, soup, false), forAll = RationToggle(annasView, soup, true);
            Run(1);

            forAll.isOn = true;
            forAnna.isOn = false;
            // Checked before the day ends: the toggles alone must set the planned consumption.
            Assert.Equal(1f, soup.RuntimeData.PlannedConsumption);
            EndTheDay();

            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
            Assert.Equal(2f, soup.RuntimeData.Amount);
            Assert.Equal(0.1f, anna.RuntimeData.GetNeedById("need_food").Value, 4);
            Assert.Equal(0.4f, ben.RuntimeData.GetNeedById("need_food").Value, 4);
            Assert.True(anna.RuntimeData.HasStatus("status_hungry"));
            Assert.False(ben.RuntimeData.HasStatus("status_hungry"));
            Assert.Same(anna, onHungry.GetCharacterParameterByName("StatusCharacter"));
            Assert.Empty(Rationing.Rations);
            Assert.False(forAll.isOn);
        }

        /// <summary>
        /// Confirming the craft locks its cost, so CurrentAmount drops to 3 while Amount stays
        /// unchanged. The first end of day spends it and starts the craft. The second fires the
        /// item's created event once with the torch as CraftItem, ends the craft and adds one stats
        /// entry.
        /// </summary>
        [Fact]
        public void APlannedCraftLocksItsCostSpendsItWhenStartedAndRunsTheItemsEventAfterItsDays()
        {
            var crafted = Asset<GlobalIntVariable>();
            var onCreated = Counting<SystemEvent>(crafted);
            onCreated.ItemParameters.Add(new ItemParameter { Name = "CraftItem" });
            Item torch = Craftable("item_torch", Cost(2, 2, 2), onCreated);
            Person("anna");
            OpenSurvival();

            CraftingDecision.SetPlannedCraftingAction(EPlannedCraftingAction.CRAFT);
            CraftingContent.SetItemForCraftingAction(torch);
            CraftingPanel.OnConfirmButtonClicked();
            // 3 is what remains of the first resource once the cost of 2 is locked.
            Assert.Equal(3, Resources.RuntimeResources[0].CurrentAmount);
            EndTheDay();
            Assert.Equal(3, Resources.RuntimeResources[0].Amount);
            Assert.True(Crafting.RuntimeData.IsOngoing);
            Assert.Equal(0, crafted.Value);
            EndTheDay();

            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
            Assert.Equal(1, crafted.Value);
            Assert.Same(torch, onCreated.GetItemParameterByName("CraftItem"));
            Assert.False(Crafting.RuntimeData.IsOngoing);
            Assert.Equal("item_torch", Assert.Single(Stats.CraftingStatsEntries).CraftedItemId);
        }

        /// <summary>
        /// With the expedition window open, the ship active and repaired, and the planet deck
        /// active, one day lands on the planet. Picking the crater, ben and one item plans the
        /// trip. The next day sends ben away with the rope and runs the trip's counter. Two more
        /// days bring him back with the crater visited and the stats recorded.
        /// </summary>
        [Fact]
        public void AnExpeditionPlannedInItsWindowLeavesWithItsItemsAndComesBackAfterItsDays()
        {
            var trips = Asset<GlobalIntVariable>();
            ExpeditionDestination crater = Destination(Trip(trips, 2));
            PlanetDeck planet = Planet(crater);
            Item rope = Craftable("item_rope", Cost(1, 1, 1), available: true);
            Person("anna");
            Character ben = Person("ben");
            OpenSurvival();
            OpenExpeditionWindow();
            Expedition.RuntimeData.IsActive = Expedition.RuntimeData.IsRepaired = true;
            planet.SetActive(true);
            EndTheDay();
            Assert.True(Day.LandedOnPlanet);

            ExpeditionView.Show();
            var point = Object.FindObjectOfType<MapPointController>();
            // The toggle is wired to the controller here, before IsOn is set, so that the change
            // reaches OnValueChange.
            point.GetComponent<Toggle>().onValueChanged.AddListener(point.OnValueChange);
            point.IsOn = true;
            // Each of the three accepts moves the view on: first the destination, then the crew,
            // then the equipment.
            ExpeditionView.OnAcceptButtonPressed();
            CrewSlots.Find(s => s.Character == ben).IsOn = true;
            ExpeditionView.OnAcceptButtonPressed();
            EquipmentSlots[0].SetNextItem();
            ExpeditionView.OnAcceptButtonPressed();
            Assert.True(Expedition.RuntimeData.IsPlanned);
            EndTheDay();
            Assert.True(ben.RuntimeData.HasStatus("status_away"));
            Assert.True(rope.RuntimeData.IsOnExpedition);
            Assert.Equal(1, trips.Value);
            EndTheDay();
            EndTheDay();

            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
            // Reads the second equipment slot's private _locked object and expects it to be
            // active.
            Assert.True(Get<GameObject>(EquipmentSlots[1], "_locked").activeSelf);
            Assert.False(ben.RuntimeData.HasStatus("status_away"));
            Assert.True(rope.RuntimeData.IsAvailable);
            Assert.Equal(2, trips.Value);
            Assert.True(crater.DynamicData.Visited);
            Assert.True(Assert.Single(Stats.ExpeditionStatsEntries).IsSuccessful);
            Assert.Single(Stats.AvailableDestinationsStatsEntries);
        }

        /// <summary>
        /// Builds a ration toggle for an item, either for the view's own character or for everyone.
        /// It wires the Toggle's change to the controller and adds it to the view's private
        /// _rationToggles list, so that the view can reset it at the end of the day.
        /// </summary>
        Toggle RationToggle(RationingView view, IItem item, bool toAll)
        {
            var toggle = Add<RationingViewRationToggleController>("Toggle", t => Set(t, "_toggle", t.gameObject.AddComponent<Toggle>(),
                "_rationingView", view, "_rationingItem", item, "_rationToAll", toAll));
            toggle.Toggle.onValueChanged.AddListener(toggle.OnValueChange);
            Get<List<RationingViewRationToggleController>>(view, "_rationToggles").Add(toggle);
            return toggle.Toggle;
        }
    }
}
