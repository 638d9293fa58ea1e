using System;
using System.Collections.Generic;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using Xunit;

namespace Lanterix.Tests.Survival
{
    /// <summary>The rules and error paths the survival jobs rest on.</summary>
    public class SurvivalRuleTests : SurvivalWorld
    {
        [Fact]
        public void SkippedDaysMoveTheCalendarAndTheScheduledDaysWithIt()
        {
            var days = Asset<GlobalIntVariable>();
            Person("anna");
            OpenSurvival();
            Scheduler.ScheduleEvent(CountingDay(days), 1, 1);

            SchedulerManager.SkipDays(2);
            EndTheDay();

            Assert.Equal(2, Day.CurrentDay);
            Assert.Equal(4, Day.DisplayDay);
            Assert.Equal("Day 4", DayManager.ObscurerText.text);
            Assert.Equal(2, days.Value);
        }

        [Fact]
        public void ADayHoldsOneSurvivalEventAndAForcedOneTakesItsDay()
        {
            GlobalIntVariable first = Asset<GlobalIntVariable>(), second = Asset<GlobalIntVariable>(), forced = Asset<GlobalIntVariable>();
            Person("anna");
            OpenSurvival();
            Scheduler.ScheduleEvent(CountingDay(first), 1, 1);
            Scheduler.ScheduleEvent(CountingDay(second), 1, 1);
            Scheduler.ScheduleEvent(CountingDay(forced), 1, 1, forceSchedule: true);

            var seen = new List<(int, int, int)>();
            for (int day = 0; day < 3; day++)
            {
                EndTheDay();
                seen.Add((forced.Value, second.Value, first.Value));
            }

            Assert.Equal(new[] { (2, 0, 0), (3, 2, 0), (3, 3, 2) }, seen);
        }

        [Fact]
        public void ALimitedNeedChangeStopsShortOfABlockingStatusAndNeverTurnsBack()
        {
            CharacterNeed food = Need("need_food"), rest = Need("need_rest");
            CharacterStatus starving = Status("status_starving"), restless = Status("status_restless");
            Set(starving, "_preventsReturnFromExpedition", true);
            Set(restless, "_preventsReturnFromExpedition", true);
            CharacterNeedParameters lowBlocks = NeedOf(food, 0.5f, 0f, starving), highBlocks = Set(NeedOf(rest, 0.5f, 0f), "_highValueStatus", restless);
            Character anna = Person("anna", new[] { lowBlocks, highBlocks });
            OpenSurvival();
            float Value(string need) => anna.RuntimeData.GetNeedById(need).Value;

            anna.RuntimeData.ChangeNeedValueWithLimit("need_food", 0.1f);
            anna.RuntimeData.ChangeNeedValueWithLimit("need_rest", -0.1f);
            Assert.Equal((0.6f, 0.4f), (Value("need_food"), Value("need_rest")));
            anna.RuntimeData.ChangeNeedValueWithLimit("need_food", -0.5f);
            anna.RuntimeData.ChangeNeedValueWithLimit("need_rest", 0.5f);

            Assert.Equal(0.251f, Value("need_food"), 4);
            Assert.Equal(0.749f, Value("need_rest"), 4);
            Assert.False(anna.RuntimeData.HasStatus("status_starving") || anna.RuntimeData.HasStatus("status_restless"));
        }

        [Fact]
        public void ACrewWithNobodyAliveIsRefused()
        {
            Person("anna").RuntimeData.AddStatus(Status("status_dead", dead: true));

            OpenSurvival();

            Assert.Contains(Errors, e => e.Contains("No live characters in CharacterList in survival scene!"));
            Assert.Null(Crew.GetCaptain());
        }

        [Fact]
        public void RecyclingTakesTheRecyclingCostSpendsNoResourcesAndRunsTheRecyclingEvent()
        {
            var recycled = Asset<GlobalIntVariable>();
            var onRecycled = Counting<SystemEvent>(recycled);
            onRecycled.ItemParameters.Add(new ItemParameter { Name = "CraftItem" });
            Item torch = Craftable("item_torch", Cost(4, 2, 2), available: true);
            CraftingOperation recycling = Cost(1, 1, 1);
            Set(torch.StaticData, "_recyclingCosts", new List<CraftingOperation> { recycling }, "_recyclingEvent", onRecycled);
            Person("anna");
            OpenSurvival();

            CraftingDecision.SetPlannedCraftingAction(EPlannedCraftingAction.RECYCLE);
            CraftingContent.SetItemForCraftingAction(torch);
            CraftingPanel.OnConfirmButtonClicked();
            Assert.Same(recycling, Crafting.RuntimeData.GetCurrentCraftingOperation());
            Assert.False(torch.IsLockable());
            EndTheDay();

            Assert.Equal(5, Resources.RuntimeResources[0].Amount);
            Assert.Equal(1, recycled.Value);
            Assert.Same(torch, onRecycled.GetItemParameterByName("CraftItem"));
            Assert.True(torch.IsLockable());
        }

        [Fact]
        public void ADamagedStationIsRepairedAtTheEndOfDayWithItsRequiredSupplies()
        {
            Set(Crafting.StaticData, "_requiredResources", new[] { new GameResource(Mineral, 2) });
            Person("anna");
            OpenSurvival();
            Crafting.RuntimeData.IsRepaired = Crafting.RuntimeData.IsActive = false;

            CraftingDamaged.SetExpeditionReactivated(true);
            EndTheDay();

            Assert.True(Crafting.RuntimeData.IsRepaired && Crafting.RuntimeData.IsActive);
            Assert.Equal(3, Resources.RuntimeResources[0].Amount);
        }

        [Fact]
        public void ACrewMemberKeptFromReturningIsMissingWithTheItems()
        {
            var trips = Asset<GlobalIntVariable>();
            ExpeditionDestination crater = Destination(Trip(trips, 1));
            Item rope = Craftable("item_rope", Cost(1, 1, 1), available: true);
            CharacterStatus trapped = Status("status_trapped");
            Set(trapped, "_preventsReturnFromExpedition", true);
            Person("anna");
            Character ben = Person("ben");
            OpenSurvival();
            var plan = Expedition.RuntimeData.PlannedExpeditionData;
            plan.ChosenDestination = crater;
            plan.ExpeditionCharacter = ben;
            plan.ExpeditionItems.Add(rope);
            Expedition.RuntimeData.IsPlanned = true;
            EndTheDay();

            ben.RuntimeData.AddStatus(trapped);
            EndTheDay();

            Assert.True(ben.RuntimeData.HasStatus("status_missing"));
            Assert.False(ben.RuntimeData.HasStatus("status_away"));
            Assert.False(rope.RuntimeData.IsAvailable || rope.RuntimeData.IsOnExpedition);
            Assert.False(Assert.Single(Stats.ExpeditionStatsEntries).IsSuccessful);
            Assert.Equal(2, trips.Value);
        }

        [Fact]
        public void TheRunsStatsEntriesAreSavedAtTheEndOfDayAndReadBackIntoTheNextStatsManager()
        {
            Person("anna");
            OpenSurvival();
            Stats.AddRationingStatsEntry(new RG.Lanterix.Common.RationingStatsEntry { ItemId = "item_water", CharacterId = "anna" });
            EndTheDay();
            LeaveSurvival();
            Save.ResetGame();

            Storage.Load("survival", () => { });
            OpenSurvival();

            var entry = Assert.Single(Stats.RationingStatsEntries);
            Assert.Equal(("item_water", "anna", 1), (entry.ItemId, entry.CharacterId, entry.Day));
        }

        [Fact]
        public void TheReferenceListRefusesUnknownAndDuplicateIds()
        {
            Character anna = Person("anna");
            References.References.Add(anna);
            References.Build();

            Assert.Same(anna, References.GetReferenceObjectByGUID("anna"));
            Assert.Contains(Errors, e => e.StartsWith("Duplicate ID"));
            Assert.Throws<Exception>(() => References.GetReferenceObjectByGUID("nobody"));
        }
    }
}
