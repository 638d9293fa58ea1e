/*
 * Exercises event graph nodes by building canvases out of nodes, wiring data outputs to inputs and
 * chaining flow from a start node to end nodes, then running the canvas or reading single node
 * outputs. Results are checked through node values, the lines gathered in Logs and Errors, and the
 * state of schedulers, save events, variables and data objects. Several tests pin error paths,
 * where a failing node is expected to surface as LanterixNodeExecutionException with the specific
 * cause as its inner exception. Others cover saving and loading global variables, duplicating
 * nodes and scheduling events across days.
 */
using System.Collections.Generic;
using System.Linq;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using Xunit;

namespace Lanterix.Tests.EventGraphs
{
    /// <summary>The rules, branches and error paths the event graphs rest on.</summary>
    public class GraphRuleTests : GraphWorld
    {
        [Fact]
        public void NodesMadeByCreateRunWithTheirOwnListsAndSettings()
        {
            Survival();
            Events();
            var scheduler = Set(Data<Scheduler>(), "_survivalData", Day);
            var manager = Scene<SchedulerManager>("_scheduler", scheduler, "_endOfDayListenerList", Eod);
            var drawn = Canvas<SurvivalEvent>("Drawn");
            drawn.ResetData();
            var old = Canvas<ReportEvent>("Old");
            var e = Canvas<ReportEvent>();
            var v2 = N<ScheduleV2Node>(e);
            // The deck node's output 0 feeds input 1 of ScheduleV2Node, so the event scheduled
            // there is the one drawn from a deck holding only the Drawn canvas.
            Wire(N<GetRandomEventFromDeckNode>(e, "_deck", Deck(drawn)), 0, v2, 1);
            Chain(N<OnReportNode>(e), v2, N<ScheduleNodeLegacy>(e, "_event", old), End(e));

            e.Run();

            // Scheduled through the V2 node, the drawn event is found by the manager; the legacy
            // node leaves the old event's ID in the scheduler's serialized form.
            Assert.True(manager.IsEventScheduled(drawn, true));
            Assert.Contains(old.ID, scheduler.Serialize());
            // Min and max are both 0.25, so the random range holds one value; with precision 10
            // and a BoolNode on input 2 the result is expected to be 0.2.
            var rounded = N<GetRandomRoundedValueNode>(e, "_precision", 10, "_minFloat", 0.25f, "_maxFloat", 0.25f);
            Wire(N<BoolNode>(e), 0, rounded, 2);
            Assert.Equal(0.2f, rounded.GetValueWithErrorHandling<float>(0, e));
            // Min 3 and max 5 are expected to give only 3 or 4, so the upper bound is never
            // returned.
            Assert.InRange(N<GetRandomValueNode>(e, "_minInt", 3, "_maxInt", 5).GetValueWithErrorHandling<int>(0, e), 3, 4);
            var goal = Canvas<Goal>();
            var changes = Set(Data<GlobalListVariable>(), "Value", new List<CharacterStatusChangeStatsEntry>
                { new CharacterStatusChangeStatsEntry { StatusGained = true }, new CharacterStatusChangeStatsEntry() });
            var list = N<GetVariableNode>(goal, "_variable", changes);
            // The variable node needs an output of type List created before anything can be wired
            // to it.
            list.CreateOutput("Data", "List");
            var gained = N<FilterStatusGainedNode>(goal);
            Wire(list, 0, gained);
            // Of the two entries only the first has StatusGained set, so the filter must return
            // exactly that one.
            Assert.True(Assert.Single(gained.GetValueWithErrorHandling<List<CharacterStatusChangeStatsEntry>>(0, goal)).StatusGained);
        }

        [Fact]
        public void CraftingValuesWithoutACostReadAsNoAmountAndNoResource()
        {
            var e = Canvas<ReportEvent>();
            var values = N<GetCraftingOperationResourcesValues>(e);

            // With no cost on the operation, the three amount outputs 0 to 2 read 0 and the three
            // resource outputs 3 to 5 read null, without throwing.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { 0, 1, 2 }.Select(o => values.GetValueWithErrorHandling<int>(o, e)));
            Assert.All(new[] { 3, 4, 5 }, o => Assert.Null(values.GetValueWithErrorHandling<Resource>(o, e)));
        }

        [Fact]
        public void AndAndOrReadEveryInputButTheEditorsFreeOne()
        {
            var e = Canvas<ConditionEvent>();
            var and = N<AndNode>(e, "_values", new List<bool> { true, true, false });
            var or = N<OrNode>(e, "_values", new List<bool> { false, true, false });
            // Both stored lists end in false, yet AND still reads true, so the last value, which
            // pairs with the free input C created here, is not read.
            and.CreateInput("C", "Bool");
            or.CreateInput("C", "Bool");

            Assert.True(and.GetValueWithErrorHandling<bool>(0, e));
            Assert.True(or.GetValueWithErrorHandling<bool>(0, e));
            // A connected false on input 1 takes the place of the stored true behind it, which
            // flips both AND and OR to false.
            Wire(N<BoolNode>(e, "_value", false), 0, and, 1);
            Wire(N<BoolNode>(e, "_value", false), 0, or, 1);
            Assert.False(and.GetValueWithErrorHandling<bool>(0, e));
            Assert.False(or.GetValueWithErrorHandling<bool>(0, e));
        }

        [Fact]
        public void ASurvivalEventEndingActiveIsReadyAgainAndAFinishedOneIsNotRerun()
        {
            Events();
            var events = new Dictionary<EEventState, SurvivalEvent>();
            // Each event goes through a prepare, action and report phase; only the report flow
            // logs, so every third of the six runs adds one line.
            foreach (EEventState end in new[] { EEventState.ACTIVE, EEventState.JUNKED })
            {
                var e = events[end] = Set(Canvas<SurvivalEvent>(end.ToString()), "_endState", end);
                Chain(N<OnPrepareNode>(e), End(e));
                Chain(N<OnActionNode>(e), End(e));
                Chain(N<OnReportNode>(e), Log(e, end.ToString()), End(e));
                e.ResetData();
                for (int i = 0; i < 6; i++) e.Run();
            }

            // ACTIVE returns to READY after each report and logs twice in six runs; JUNKED
            // finishes after its first report, and each of its three remaining runs logs the
            // already-finished error instead of running.
            Assert.Equal(new[] { "ACTIVE", "ACTIVE", "JUNKED" }, Logs);
            Assert.Equal(ELanterixEventPhase.READY, events[EEventState.ACTIVE].CurrentPhase);
            Assert.Equal(ELanterixEventPhase.FINISHED, events[EEventState.JUNKED].CurrentPhase);
            Assert.Equal(3, Errors.FindAll(l => l == "Event `JUNKED` was invoked but it's state was already finished. Are events cleaned up propely after they've finished their execution?").Count);
        }

        [Fact]
        public void FlowErrorsNameTheirCause()
        {
            var open = Canvas<ReportEvent>("Open");
            N<OnReportNode>(open);
            // A lone report node has no outgoing connection, so running fails with
            // NodeOutputNotFoundException wrapped in the execution exception.
            var unconnected = Assert.Throws<LanterixNodeExecutionException>(() => open.Run());
            Assert.IsType<NodeOutputNotFoundException>(unconnected.InnerException);

            var ask = Asking(out Node decision);
            var yesNo = N<GetYesNoResultNode>(ask);
            Wire(decision, 0, yesNo, 1);
            Chain(N<StartNode>(ask), yesNo);
            // A character decision reaching a yes/no result node is the wrong decision type, so
            // executing the asking canvas fails.
            ask.SetInputValue("Decision", new PlayerCharacterDecision());
            var wrong = Assert.Throws<LanterixNodeExecutionException>(() => ask.Execute(Canvas<SurvivalEvent>()));
            Assert.IsType<WrongDecisionTypeException>(wrong.InnerException);

            var e = Canvas<ReportEvent>("Nobody");
            var log = Log(e, "{0}");
            // No character parameter named Ghost exists on the event, so feeding it into the log
            // fails when the event runs.
            Wire(N<GetCharacterParameterNode>(e, "_name", "Ghost"), 0, log, 2);
            Chain(N<OnReportNode>(e), log, End(e));
            Assert.IsType<LanterixEventParameterNotFoundException>(Assert.Throws<LanterixNodeExecutionException>(() => e.Run()).InnerException);
            // A second report node on the same canvas is refused: Create returns it without a
            // parent canvas and an error is logged.
            Assert.Null(Node.Create<OnReportNode>(Vector2.zero, e).ParentCanvas);
            Assert.Contains("There can be only one instance of EE_OnReportNode on this canvas.", Errors);
        }

        [Fact]
        public void ALoadedGlobalIntKeepsTheHigherOfTheSaveAndTheUserStat()
        {
            var save = Data<RG.Core.SaveSystem.SaveEvent>();
            var kills = Set(Data<GlobalIntVariable>(), "_steamVariableId", "graphs_kills");
            kills.SaveEvent = save;
            kills.Register();
            kills.SetValue(4);
            // The save holds 4; the user stat is raised to 9 only afterwards, before the save is
            // loaded.
            string saved = save.CollectData();
            Steamworks.SteamUserStats.SetStat("graphs_kills", 9);

            save.SetLoadedData(saved);
            save.SendData();
            // Loading keeps the higher value, 9 over the saved 4.
            Assert.Equal(9, kills.Value);
            // Deserializing 12 raises both the variable and the user stat, since 12 is above the
            // stat's 9.
            kills.Deserialize("{\"Value\":12}");
            Steamworks.SteamUserStats.GetStat("graphs_kills", out int stat);
            Assert.Equal((12, 12), (kills.Value, stat));
        }
    
        [Fact]
        public void AGlobalCharacterVariableIsSavedByItsCharactersIdAndFoundAgainInTheReferenceList()
        {
            Character hero = Hero(), other = Hero();
            // The hero sits at index 1 of the reference list, behind the other character, so
            // loading must find it by identity rather than by being first.
            var references = Set(Data<SurvivalObjectsReferenceList>(), "_references", new List<Object> { other, hero });
            var save = Set(Data<RG.Core.SaveSystem.SaveEvent>(), "_objectsReferenceList", references);
            var mate = Data<GlobalCharacterVariable>();
            mate.SaveEvent = save;
            mate.Register();
            mate.SetValue(hero);
            string saved = save.CollectData();
            // ResetGame clears the variable, so the later Same check shows the value came back
            // from the saved data.
            save.ResetGame();
            Assert.Null(mate.Value);

            save.SetLoadedData(saved);
            save.SendData();
            Assert.Same(hero, mate.Value);
        }

        [Fact]
        public void CrewAndDestinationNodesReachTheCharacterAndExpeditionManagers()
        {
            Survival();
            // One of the two crew members carries a dead status, so the crew count logged later is
            // expected to be 1.
            Character captain = Hero(), dead = Hero(Status("status_dead", ",\"_isDead\":true"));
            captain.RuntimeData.IsCaptain = true;
            var crew = Set(Data<CharacterList>(), "_characters", new List<Character> { dead, captain });
            Scene<CharacterManager>("_characterList", crew);
            var camp = Data<ExpeditionDestination>();
            camp.SetEnabled(true);
            var e = Canvas<ReportEvent>();
            var check = N<IfNode>(e);
            Wire(N<IsExpeditionDestinationLockedNode>(e, "_destination", camp), 0, check, 1);
            var log = Log(e, "locked, crew {0}");
            Wire(N<GetCrewCountNode>(e), 0, log, 2);
            var alive = N<IsAliveNode>(e);
            Wire(N<GetCaptainNode>(e), 0, alive);
            var captainAlive = Log(e, "captain alive {0}");
            Wire(alive, 0, captainAlive, 2);
            // The camp is locked before the IfNode tests it; the chained path from the IfNode
            // leads to the logs and its output 1 to an end node, so the logs appearing show the
            // locked branch is the chained one.
            Chain(N<OnReportNode>(e), N<LockExpeditionDestinationNode>(e, "_destination", camp), check, log, captainAlive, End(e));
            Wire(check, 1, End(e));

            e.Run();

            Assert.Equal(new[] { "locked, crew 1", "captain alive True" }, Logs.FindAll(l => l.StartsWith("locked") || l.StartsWith("captain")));
            Assert.False(camp.Enabled);
            // After the run the stats are expected to hold a single available-destination entry.
            Assert.Single(Stats.AvailableDestinationsStatsEntries);
        }
    
        [Fact]
        public void CharacterAndSpriteResultsBranchOnTheChoiceAndNoChoiceFails()
        {
            Survival();
            Character ann = Hero(), bob = Hero();
            var e = Canvas<SurvivalEvent>();
            var pick = Asking(out Node decision);
            var who = N<GetCharacterResultNode>(pick, "_character1", ann, "_character2", bob);
            Wire(decision, 0, who, 1);
            Chain(N<StartNode>(pick), who, Log(pick, "ann"), End(pick));
            var toBob = Log(pick, "bob");
            // The character result node sends the first character down its chained flow and the
            // second, bob, down output 1.
            Wire(who, 1, toBob);
            Chain(toBob, End(pick));
            var look = Asking(out Node seen);
            var sprite = N<GetSpriteResultNode>(look);
            Wire(seen, 0, sprite, 1);
            Chain(N<StartNode>(look), sprite);
            var none = Log(look, "none");
            // Output 4 of the sprite result node is the branch taken when no sprite was chosen.
            Wire(sprite, 4, none);
            Chain(none, End(look));

            // Choosing bob takes output 1 and logs bob, and the event stays successful.
            pick.SetInputValue("Decision", new PlayerCharacterDecision { Result = bob });
            pick.Execute(e);
            Assert.True(e.WasEventSuccessful);
            // ChoosenNumber -1 means no choice: the none branch logs and the event is marked
            // unsuccessful.
            look.SetInputValue("Decision", new PlayerSpriteDecision { ChoosenNumber = -1 });
            look.Execute(e);

            Assert.Equal(new[] { "bob", "none" }, Logs);
            Assert.False(e.WasEventSuccessful);
            // A character that is neither ann nor bob matches no output of the result node, so
            // execution fails with the connection exception.
            pick.SetInputValue("Decision", new PlayerCharacterDecision { Result = Hero() });
            Assert.IsType<WrongDecisionConnectionExcpetion>(Assert.Throws<LanterixNodeExecutionException>(() => pick.Execute(e)).InnerException);
        }
    
        [Fact]
        public void ListNodesCountPickAndLoopAndAChanceTakesItsWeightedBranch()
        {
            var e = Canvas<ReportEvent>();
            var words = N<GetVariableNode>(e, "_variable", Set(Data<GlobalListVariable>(), "Value", new List<string> { "a", "b" }));
            words.CreateOutput("Data", "List");
            var count = N<CountNode>(e);
            var pick = N<GetListElementNode>(e, "_elementIndex", 1);
            var loop = N<ForeachNode>(e);
            Scene<CharacterManager>("_characterList", Set(Data<CharacterList>(), "_characters", new List<Character> { Hero(), Hero() }));
            Wire(N<GetCrewNode>(e), 0, count);
            // The element picker reads the list on its input 0, the foreach node on its input 1.
            foreach (Node n in new Node[] { pick, loop }) Wire(words, 0, n, n == loop ? 1 : 0);
            var first = Log(e, "count {0}");
            Wire(count, 0, first, 2);
            var second = Log(e, "second {0}");
            Wire(pick, 0, second, 2);
            var item = Log(e, "item {0}");
            // The foreach node sends each element out of output 1 to the item log, then continues
            // from output 2 into the chance node once the list is done.
            Wire(loop, 1, item, 2);
            Chain(item, End(e));
            // Weights 0 and 100 make the chance node always take output 1, so the never branch is
            // not logged.
            var chance = N<ChanceNode>(e, "_values", new List<int> { 0, 100 });
            Chain(chance, Log(e, "never"), End(e));
            var always = Log(e, "always");
            Wire(chance, 1, always);
            Chain(always, End(e));
            Chain(N<OnReportNode>(e), first, second, loop, item);
            Wire(loop, 2, chance);

            e.Run();

            // Lines mentioning Save Event are filtered out so only the graph's own logs are
            // compared, in order.
            Assert.Equal(new[] { "count 2", "second b", "item a", "item b", "always" }, Logs.FindAll(l => !l.Contains("Save Event")));
        }
    
        [Fact]
        public void ASystemEventScheduledByAnotherForTodayRunsOnceAndTheFirstDoesNotRunAgain()
        {
            Survival();
            var scheduler = Set(Data<Scheduler>(), "_survivalData", Day);
            Scene<SchedulerManager>("_scheduler", scheduler, "_endOfDayListenerList", Eod);
            GlobalIntVariable first = Data<GlobalIntVariable>(), second = Data<GlobalIntVariable>();
            var once = Data<GlobalBoolVariable>();
            // The flag starts true so the Chain event schedules Later on its first run and then
            // clears the flag before scheduling.
            once.Value = true;
            var later = Canvas<SystemEvent>("Later");
            Chain(N<OnReportNode>(later), N<IncrementIntVariableNode>(later, "_variable", second), End(later));
            var e = Canvas<SystemEvent>("Chain");
            var check = N<IfNode>(e);
            var flag = N<GetVariableNode>(e, "_variable", once);
            flag.CreateOutput("Data", "Bool");
            Wire(flag, 0, check, 1);
            // Min and max 0 schedule Later for the current day.
            var schedule = N<ScheduleV3Node>(e, "_event", later, "_min", 0, "_max", 0);
            Chain(N<OnReportNode>(e), N<IncrementIntVariableNode>(e, "_variable", first), check,
                N<SetVariableNode>(e, "_variable", once, "_data", false), schedule, End(e));
            Wire(check, 1, End(e));
            scheduler.ScheduleEvent(e, 0, 0);

            // Running the system events must run Later once from the same day's queue without
            // running Chain again, giving 1 for each counter.
            scheduler.RunSystemEvents();

            Assert.Equal((1, 1), (first.Value, second.Value));
        }

        [Fact]
        public void CountingTheCrewWithoutTheCaptainLeavesTheCaptainInTheCrew()
        {
            Character captain = Hero(), mate = Hero();
            captain.RuntimeData.IsCaptain = true;
            var crew = Set(Data<CharacterList>(), "_characters", new List<Character> { captain, mate });
            Scene<CharacterManager>("_characterList", crew);
            var e = Canvas<ReportEvent>();

            // The captain is excluded and dead members are not filtered out, so a crew of two
            // gives 1.
            var count = N<GetCrewCountAdditionalFiltersNode>(e, "_includeCaptain", false, "_liveOnly", false);

            Assert.Equal(1, count.GetValueWithErrorHandling<int>(0, e));
            // The filter must not remove the captain from the character list itself.
            Assert.Equal(new[] { captain, mate }, crew.CharactersInGame);
        }

        [Fact]
        public void ARescheduleNodeInTheConditionsMovesAScheduledEventThatCannotRunToday()
        {
            Survival();
            var scheduler = Set(Data<Scheduler>(), "_survivalData", Day);
            var manager = Scene<SchedulerManager>("_scheduler", scheduler, "_endOfDayListenerList", Eod);
            var later = Canvas<SurvivalEvent>("Later");
            var notYet = Canvas<ConditionEvent>("NotYet");
            // The condition event's evaluation goes straight into a reschedule by two days.
            Chain(N<ConditionEvaluationNode>(notYet), N<RescheduleNode>(notYet, "_min", 2, "_max", 2));
            Set(later, "_conditionEvents", new List<ConditionEvent> { notYet });
            manager.Schedule(later, 0, false);

            // Starting a new day checks the conditions of the event scheduled for day 0; the
            // reschedule keeps it scheduled and leaves it unexecuted.
            scheduler.StartNewDay();

            Assert.False(later.WasEventExecuted);
            Assert.True(manager.IsEventScheduled(later, false));
        }

        [Fact]
        public void ADuplicateKeepsItsOwnTagsAndTheSwitchsKnobs()
        {
            EventTag storm = Data<EventTag>(), calm = Data<EventTag>();
            var tags = Set(Data<EventTagList>(), "_eventTags", new List<EventTag>());
            var e = Canvas<ReportEvent>();
            var add = N<AddEventTagListNode>(e, "_tagList", tags, "_tags", new List<EventTag> { storm });
            // Adding calm to the duplicate's own tag list must leave the original node's list
            // holding only storm.
            LanterixPlayer.Serialized.Get<List<EventTag>>(add.Duplicate(Vector2.zero), "_tags").Add(calm);
            Chain(N<OnReportNode>(e), add, End(e));

            e.Run();

            Assert.Equal(new[] { storm }, tags.EventTags);
            // Each switch kind is duplicated onto a new canvas with an IntNode on input 1; the
            // copy's output 1 goes to an end node and its chained flow logs the copy's ID.
            foreach (Node original in new Node[] { N<SwitchNode>(e), N<SwitchNodeLegacy>(e) })
            {
                var s = Canvas<ReportEvent>();
                Node copy = original.Duplicate(Vector2.zero);
                s.nodes.Add(copy);
                Wire(N<IntNode>(s), 0, copy, 1);
                Chain(N<OnReportNode>(s), copy, Log(s, "case " + copy.GetID), End(s));
                Wire(copy, 1, End(s));
                s.Run();
            }
            // One line per switch kind shows each copy ran through its chained branch and kept the
            // ID of its kind.
            Assert.Equal(new[] { "case PE_SwitchNode", "case PE_SwitchNodeLegacy" }, Logs.FindAll(l => l.StartsWith("case")));
        }

        [Fact]
        public void ConnectedInputsOverwriteTheSettingsOfTheNodesThatReadThem()
        {
            var e = Canvas<ReportEvent>();
            // Amount 5 with 2 planned: both available nodes read 3 on output 0, and the V2 node's
            // output 1 reads the planned 2.
            var soup = N<ConsumableNode>(e, "_consumable", Set(Data<ConsumableRemedium>(), "_runtimeData", new ConsumableRuntimeData { Amount = 5, PlannedConsumption = 2 }));
            var available = N<GetAvailableConsumableNode>(e);
            var planned = N<GetAvailableConsumableNodeV2>(e);
            Wire(soup, 0, available);
            Wire(soup, 0, planned);
            var camp = Data<ExpeditionDestination>();
            camp.SetEnabled(true);
            var destination = N<BreakExpeditionDestinationNode>(e);
            Wire(N<GetExpeditionDestinationNode>(e, "_destination", camp), 0, destination);

            Assert.Equal((3f, 3f, 2f), (available.GetValueWithErrorHandling<float>(0, e), planned.GetValueWithErrorHandling<float>(0, e), planned.GetValueWithErrorHandling<float>(1, e)));
            Assert.True(destination.GetValueWithErrorHandling<bool>(BreakExpeditionDestinationNode.OUTPUT_ENABLED_INDEX, e));
            var window = Data<VisualsData>();
            var lamp = Data<VisualId>();
            window.RuntimeData.VisualToDisplay = lamp;
            var f = Canvas<NodeFunction>("Shown");
            // The function declares two inputs, Slot and Id, whose GetInputValueNode outputs feed
            // inputs 0 and 1 of the shown node.
            Set(f, "_inputs", new[] { new NodeFunctionConnectionDefinition { ConnectionName = "Slot", ConnectionTypeId = "VisualsData" },
                new NodeFunctionConnectionDefinition { ConnectionName = "Id", ConnectionTypeId = "VisualId" } });
            var shown = N<IsVisualShownNode>(f);
            for (int i = 0; i < 2; i++)
            {
                var input = N<GetInputValueNode>(f, "_inputDefinition", f.Inputs[i]);
                input.CreateOutput("Value", f.Inputs[i].ConnectionTypeId);
                Wire(input, 0, shown, i);
            }
            // The lamp is the window's visual to display, so the node reports it as shown.
            f.SetInputValue("Slot", window);
            f.SetInputValue("Id", lamp);
            Assert.True(shown.GetValueWithErrorHandling<bool>(0, f));
        }

        [Fact]
        public void ARandomItemWithNothingToPickIsNoneAndNotFound()
        {
            var items = Data<ItemList>();
            items.Items = new List<IItem>();
            Scene<ItemManager>("_itemList", items);
            var e = Canvas<ReportEvent>();

            // Both random item nodes, with an empty item list to pick from, give null on output 0
            // and false on the found output 1.
            foreach (LanterixNode random in new LanterixNode[] { N<GetRandomItemNode>(e, "_itemsOnShip", true), N<GetRandomItemV2Node>(e) })
            {
                Assert.Null(random.GetValueWithErrorHandling<IItem>(0, e));
                Assert.False(random.GetValueWithErrorHandling<bool>(1, e));
            }
        }

        [Fact]
        public void ANewGameStartsAListVariableFromItsInitialListAgain()
        {
            var save = Data<RG.Core.SaveSystem.SaveEvent>();
            var found = Set(Data<GlobalListVariable>(), "_initialValue", new List<object> { "map" });
            found.SaveEvent = save;
            found.Register();
            var e = Canvas<ReportEvent>();
            var list = N<GetVariableNode>(e, "_variable", found);
            list.CreateOutput("Data", "List");
            var add = N<AddToListNode>(e);
            Wire(list, 0, add, 1);
            Wire(N<StringNode>(e, "_value", "key"), 0, add, 2);
            Chain(N<OnReportNode>(e), add, End(e));

            // The first reset fills the list from its initial value; the run then appends key.
            save.ResetGame();
            e.Run();
            Assert.Equal(new object[] { "map", "key" }, found.Value.Cast<object>());
            // A second reset starts again from the initial list, so the appended key does not
            // carry over into it.
            save.ResetGame();
            Assert.Equal(new object[] { "map" }, found.Value.Cast<object>());
        }

        [Fact]
        public void AListElementConnectsWhereAnObjectFitsAndTheLegacyBreakCharacterHasAnIdOfItsOwn()
        {
            Character captain = Hero();
            captain.RuntimeData.IsCaptain = true;
            Scene<CharacterManager>("_characterList", Set(Data<CharacterList>(), "_characters", new List<Character> { captain }));
            var e = Canvas<ReportEvent>();
            // With no index set, the element node reads the first crew member, the captain, who is
            // alive.
            var first = N<GetListElementNode>(e);
            Wire(N<GetCrewNode>(e), 0, first);
            var alive = N<IsAliveNode>(e);
            Wire(first, 0, alive);

            Assert.True(alive.GetValueWithErrorHandling<bool>(0, e));
            // The V2 node goes on the canvas first and the legacy node is still added beside it;
            // reading the legacy node's output 2 with nothing connected fails with a message
            // naming index 0.
            N<BreakCharacterNodeV2>(e);
            var legacy = N<BreakCharacterNodeLegacy>(e);
            Assert.Contains("of index \"0\"", Assert.Throws<LanterixNodeExecutionException>(() => legacy.GetValueWithErrorHandling<bool>(2, e)).Message);
        }
    }
}
