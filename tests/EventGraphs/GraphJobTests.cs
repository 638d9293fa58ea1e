/*
 * Exercises the event-graph node types by building each graph in code on GraphWorld canvases,
 * wiring nodes by port index, running the canvas and asserting on the debug-log messages in Logs
 * and on the state the nodes changed. Each test installs only the managers its nodes reach: Events
 * for the event manager, Survival for the day, expedition and stats data, and Scene for the rest.
 * Flow usually enters at input 0 and leaves at output 0, with data ports after it; a log node
 * takes its text at input 1 and its first format parameter at input 2.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using Xunit;

namespace Lanterix.Tests.EventGraphs
{
    /// <summary>The jobs of the event graphs, one test each.</summary>
    public class GraphJobTests : GraphWorld
    {
        /// <summary>
        /// A survival event advances one phase per Run: prepare, then action, then report, after
        /// which it is finished.
        /// </summary>
        [Fact]
        public void SurvivalEventRunsPrepareActionReportAndFinishesByItsEndState()
        {
            Events();
            var e = Canvas<SurvivalEvent>();
            Chain(N<OnPrepareNode>(e), Log(e, "prepare"), End(e));
            Chain(N<OnActionNode>(e), Log(e, "action"), End(e));
            Chain(N<OnReportNode>(e), Log(e, "report"), End(e));
            var never = Canvas<ConditionEvent>();
            // Two condition canvases with fixed answers, never giving false and always giving
            // true, each feeding the evaluation start node into a result node with a preset
            // _conditionResult.
            Wire(N<ConditionEvaluationNode>(never), 0, N<SetConditionResultNode>(never, "_conditionResult", false));
            var always = Canvas<ConditionEvent>();
            Wire(N<ConditionEvaluationNode>(always), 0, N<SetConditionResultNode>(always, "_conditionResult", true));

            // With only the true condition listed the event can be drawn; adding the false one
            // later makes CanBeDrawn fail, so every listed condition must hold.
            Set(e, "_conditionEvents", new List<ConditionEvent> { always });
            Assert.True(e.CanBeDrawn());
            e.ResetData();
            // The first Run executes the prepare branch and leaves the event in ACTION, marked
            // JUNKED; the next two Runs produce the action and report logs.
            e.Run();
            Assert.Equal(ELanterixEventPhase.ACTION, e.CurrentPhase);
            Assert.Equal(EEventState.JUNKED, e.CurrentState);
            e.Run();
            e.Run();

            Assert.Equal(new[] { "prepare", "action", "report" }, Logs);
            Assert.True(e.WasEventExecuted);
            Assert.Equal(ELanterixEventPhase.FINISHED, e.CurrentPhase);
            Set(e, "_conditionEvents", new List<ConditionEvent> { always, never });
            Assert.False(e.CanBeDrawn());
        }
    
        /// <summary>
        /// Report and system events start at OnReportNode; the status event's start node leaves by
        /// output 0 for a character on expedition and by output 1 otherwise.
        /// </summary>
        [Fact]
        public void ReportSystemAndStatusEventsRunFromTheirStartNodes()
        {
            var report = Canvas<ReportEvent>();
            Chain(N<OnReportNode>(report), Log(report, "report"), End(report));
            var system = Canvas<SystemEvent>();
            Chain(N<OnReportNode>(system), Log(system, "system"), End(system));
            var status = Canvas<SystemStatusEvent>();
            var start = N<OnStatusNode>(status);
            Chain(start, Log(status, "away"), End(status));
            var home = Log(status, "home");
            Wire(start, 1, home);
            Chain(home, End(status));
            // The status start node reads the character under this name;
            // SetCharacterParameterByName later swaps in a hero without the expedition status, so
            // the second Run logs "home".
            status.CharacterParameters.Add(new CharacterParameter { Name = "StatusCharacter", Character = Hero(Status("status_onexpedition")) });

            report.Run();
            system.Run();
            status.Run();
            status.SetCharacterParameterByName("StatusCharacter", Hero());
            status.Run();

            Assert.Equal(new[] { "report", "system", "away", "home" }, Logs);
            Assert.Equal(ELanterixEventPhase.REPORT, status.CurrentPhase);
        }

        [Fact]
        public void ConditionEventTakesItsResultFromTheLogicNodes()
        {
            var e = Canvas<ConditionEvent>();
            var result = N<SetConditionResultNode>(e);
            Wire(N<ConditionEvaluationNode>(e), 0, result);
            var greater = N<GreaterNode>(e);
            // GreaterNode compares input 0 against input 1, here 3 against b.
            Wire(N<IntNode>(e, "_value", 3), 0, greater, 0);
            var b = N<IntNode>(e, "_value", 2);
            Wire(b, 0, greater, 1);
            var not = N<NegateNode>(e);
            var flag = N<BoolNode>(e, "_value", false);
            Wire(flag, 0, not);
            var and = N<AndNode>(e, "_values", new List<bool> { false, false, false });
            and.CreateInput("C", "Bool"); // the editor keeps one free input last; And and Or leave it out
            Wire(greater, 0, and, 0);
            Wire(not, 0, and, 1);
            // Input 0 of the result node is the flow from the evaluation node; input 1 takes the
            // boolean result.
            Wire(and, 0, result, 1);

            // Trace: 3 > 2 is true and Negate of false is true, so And gives true; with flag true
            // Negate gives false; with flag false again but b at 5, 3 > 5 is false.
            e.Run();
            Assert.True(e.Result);
            Set(flag, "_value", true);
            e.Run();
            Assert.False(e.Result);
            Set(flag, "_value", false);
            Set(b, "_value", 5);
            e.Run();
            Assert.False(e.Result);
        }

        [Fact]
        public void ExecuteFunctionNodeRunsTheFunctionWithItsInputsAndHandsOnItsOutputs()
        {
            // The function doubles its Days input: the Value port feeds both inputs of AddNode,
            // and the sum is written to the Twice output.
            var f = Canvas<NodeFunction>("Twice");
            Set(f, "_inputs", new[] { new NodeFunctionConnectionDefinition { ConnectionName = "Days" } });
            Set(f, "_outputs", new[] { new NodeFunctionConnectionDefinition { ConnectionName = "Twice" } });
            var get = N<GetInputValueNode>(f, "_inputDefinition", new NodeFunctionConnectionDefinition { ConnectionName = "Days" });
            // Wire below addresses this port as output 0, so it has to exist first; the same holds
            // for the Value input created on set.
            get.CreateOutput("Value", "Int");
            var add = N<AddNode>(f);
            Wire(get, 0, add, 0);
            Wire(get, 0, add, 1);
            var set = N<SetOutputValueNode>(f, "_outputDefinition", new NodeFunctionConnectionDefinition { ConnectionName = "Twice" });
            set.CreateInput("Value", "Int");
            Wire(add, 0, set, 1);
            Chain(N<StartNode>(f), set, End(f));

            var e = Canvas<ReportEvent>();
            var call = N<ExecuteFunctionNode>(e, "_nodeFunction", f);
            // The call node's ports carry the function's definition names, Days and Twice, and sit
            // after the flow ports at input 1 and output 1.
            call.CreateInput("Days", "Int");
            call.CreateOutput("Twice", "Int");
            Wire(N<IntNode>(e, "_value", 4), 0, call, 1);
            var log = Log(e, "twice {0}");
            // Trace: 4 goes in as Days, the function returns 4 + 4 = 8 on Twice, and the log's
            // parameter turns "twice {0}" into "twice 8".
            Wire(call, 1, log, 2);
            Chain(N<OnReportNode>(e), call, log, End(e));

            e.Run();

            Assert.Equal(new[] { "twice 8" }, Logs);
            // The function canvas keeps its last output after the call returns.
            Assert.Equal(8, f.GetOutputValue("Twice"));
        }

        [Fact]
        public void LogicAndFlowNodesLoopSwitchAndFormat()
        {
            var e = Canvas<ReportEvent>();
            // ForIntNode takes its count at input 2; output 0 is the body flow, output 1 the
            // current index and output 2 the flow after the loop.
            var loop = N<ForIntNode>(e);
            Wire(N<IntNode>(e, "_value", 3), 0, loop, 2);
            // The switch's single case 1 leaves by output 0 to the log and every other index
            // leaves by output 1 straight to an end node, so of the three passes only index 1
            // logs.
            var sw = N<SwitchNode>(e, "_intValues", new List<int> { 1 });
            Wire(loop, 1, sw, 1);
            var one = Log(e, "one is {0}");
            Wire(loop, 1, one, 2);
            Wire(sw, 0, one);
            Wire(sw, 1, End(e));
            Chain(one, End(e));
            Wire(loop, 0, sw);
            // With null text the message is taken from input 1, here the Bool node through
            // ToStringNode, which yields "True".
            var done = Log(e, null);
            var text = N<ToStringNode>(e);
            Wire(N<BoolNode>(e), 0, text);
            Wire(text, 0, done, 1);
            Wire(loop, 2, done);
            Chain(done, End(e));
            Chain(N<OnReportNode>(e), loop);

            e.Run();

            Assert.Equal(new[] { "one is 1", "True" }, Logs);
        }

        [Fact]
        public void AFailingNodeIsReportedWithItsNodeAndEventAndAMissingStartNodeByItsId()
        {
            // A string cannot be cast to a character, so the cast node throws a type mismatch that
            // Run wraps with the node's title and the event's name.
            var e = Canvas<ConditionEvent>("Sick Check");
            var result = N<SetConditionResultNode>(e);
            Wire(N<ConditionEvaluationNode>(e), 0, result);
            var alive = N<IsAliveNode>(e);
            var cast = N<CastToCharacterNode>(e);
            Wire(N<StringNode>(e, "_value", "Ann"), 0, cast);
            Wire(cast, 0, alive);
            Wire(alive, 0, result, 1);

            var error = Assert.Throws<LanterixNodeExecutionException>(() => e.Run());
            Assert.Contains("Node \"Cast To Character\"", error.Message);
            Assert.Contains("from event \"Sick Check\"", error.Message);
            Assert.IsType<MismatchedOutputTypeException>(error.InnerException);

            var empty = Canvas<ReportEvent>("Empty");
            // A canvas without its start node fails with NodeNotFoundException naming that node's
            // id.
            Assert.Contains("EE_OnReportNode", Assert.Throws<NodeNotFoundException>(() => empty.Run()).Message);
        }
    
        [Fact]
        public void ExpeditionEventStartsOnDepartureAndEndsByTheReturnEvaluation()
        {
            Survival();
            var e = Canvas<ExpeditionEvent>("Trip");
            Chain(N<OnExpeditionStartNode>(e), Log(e, "depart"), End(e));
            // The return evaluation branch closes with EndCharacterReturnEvaluationNode instead of
            // an end node.
            Chain(N<OnEvaluateCharacterReturnNode>(e), N<EndCharacterReturnEvaluationNode>(e));
            var end = N<OnExpeditionEndNode>(e);
            Chain(end, Log(e, "returned"), End(e));
            var lost = Log(e, "lost");
            // The expedition end node leaves by output 0 when the character returned and by output
            // 1 when not.
            Wire(end, 1, lost);
            Chain(lost, End(e));
            Expedition.RuntimeData.OngoingExpeditionData.ExpeditionCharacter = Hero();

            e.ResetData();
            // With a length of 2 the first Run departs and the second ends the trip, after which
            // the event is back in READY for the next one.
            e.ExpeditionLength = 2;
            e.Run();
            Assert.Equal(new[] { "depart" }, Logs);
            e.Run();
            Assert.True(e.WasEventSuccessful);
            Assert.Equal(ELanterixEventPhase.READY, e.CurrentPhase);
            // A status with _preventsReturnFromExpedition set sends the next trip down the lost
            // branch.
            Expedition.RuntimeData.OngoingExpeditionData.ExpeditionCharacter = Hero(Status("status_stranded", ",\"_preventsReturnFromExpedition\":true"));
            e.Run();
            e.Run();

            // Messages containing "Evaluated" are left out so only the graph's own logs are
            // compared.
            Assert.Equal(new[] { "depart", "returned", "depart", "lost" }, Logs.FindAll(l => !l.Contains("Evaluated")));
            Assert.False(e.CharacterReturned);
        }

        [Fact]
        public void DecisionResultNodesBranchOnTheDecisionAndSetTheEventsSuccess()
        {
            Survival();
            var e = Canvas<SurvivalEvent>();
            // The function reads the decision handed in as its Decision input; GetYesNoResultNode
            // takes it at input 1 and leaves by output 0 for yes and output 1 for no.
            var ask = Asking(out Node decision);
            var yesNo = N<GetYesNoResultNode>(ask);
            Wire(decision, 0, yesNo, 1);
            Chain(N<StartNode>(ask), yesNo, Log(ask, "yes"), End(ask));
            var no = Log(ask, "no");
            Wire(yesNo, 1, no);
            Chain(no, End(ask));

            ask.SetInputValue("Decision", new PlayerYesNoDecision { Result = false });
            // Executing with the survival event as context lets the graph set that event's
            // success, and each decision adds a yes/no stats entry in order.
            ask.Execute(e);
            Assert.False(e.WasEventSuccessful);
            ask.SetInputValue("Decision", new PlayerYesNoDecision { Result = true });
            ask.Execute(e);

            Assert.True(e.WasEventSuccessful);
            Assert.Equal(new[] { "no", "yes" }, Logs);
            Assert.Equal(new[] { false, true }, Stats.YesNoDecisionStatsEntries.ConvertAll(s => s.YesDecision));
        }
    
        [Fact]
        public void ScheduleSkipAndDescheduleNodesReachTheScheduler()
        {
            Survival();
            // The scheduler reads Day, the same data SkipDaysNode changes, and its manager listens
            // on the survival managers' end-of-day list.
            var scheduler = Set(Data<Scheduler>(), "_survivalData", Day);
            var manager = Scene<SchedulerManager>("_scheduler", scheduler, "_endOfDayListenerList", Eod);
            var later = Canvas<SurvivalEvent>("Later");
            var note = Canvas<ReportEvent>("Note");
            var e = Canvas<ReportEvent>("Plan");
            Character hero = Hero();
            e.CharacterParameters.Add(new CharacterParameter { Name = "Who", Character = hero });
            // The Guest parameter's character comes through the created Guest input, which Wire
            // reaches as input 4 after the node's fixed inputs.
            var schedule = N<ScheduleNode>(e, "_event", later, "_min", 2, "_max", 2,
                "_charactersParameters", new List<CharacterParameter> { new CharacterParameter { Name = "Guest" } });
            schedule.CreateInput("Guest", "Character");
            Wire(N<GetCharacterParameterNode>(e, "_name", "Who"), 0, schedule, 4);
            var v3 = N<ScheduleV3Node>(e, "_event", note);
            Chain(N<OnReportNode>(e), schedule, v3, N<SkipDaysNode>(e, "_daysToSkip", 3), End(e));

            e.Run();

            Assert.True(manager.IsEventScheduled(later, true));
            Assert.Equal(3, Day.DaysToSkip);
            // The saved text carries the hero's id, the Guest parameter name and the event
            // scheduled by ScheduleV3Node.
            string saved = scheduler.Serialize();
            Assert.Contains(hero.ID, saved);
            Assert.Contains("Guest", saved);
            Assert.Contains(note.ID, saved);
            var drop = Canvas<ReportEvent>("Drop");
            // DescheduleNode takes the scheduled event off again.
            Chain(N<OnReportNode>(drop), N<DescheduleNode>(drop, "_event", later), End(drop));
            drop.Run();
            Assert.False(manager.IsEventScheduled(later, true));
        }

        [Fact]
        public void TagNodesFillTheListThatKeepsTaggedEventsOutOfADeck()
        {
            Survival();
            var loud = Data<EventTag>();
            // The blocked list starts empty; the graph's AddEventTagNode puts loud into it, and
            // Events gets the same list so the deck's draw sees the tag.
            var blocked = Set(Data<EventTagList>(), "_eventTags", new List<EventTag>());
            Events(blocked);
            var quiet = Canvas<SurvivalEvent>("Quiet");
            var noisy = Canvas<SurvivalEvent>("Noisy");
            noisy.Tags.Add(loud);
            Chain(N<OnPrepareNode>(quiet), Log(quiet, "quiet"), End(quiet));
            Chain(N<OnActionNode>(quiet), End(quiet));
            quiet.ResetData();
            noisy.ResetData();
            // Both events get 0.5 in the deck; only noisy carries the loud tag.
            var deck = Deck(quiet, noisy);
            var e = Canvas<ReportEvent>();
            var isOn = N<IsEventTagOnListNode>(e, "_tag", loud, "_tagList", blocked);
            var check = N<IfNode>(e);
            Wire(isOn, 0, check, 1);
            // Flow: activate the deck, add the tag, then the If node reads whether it is on the
            // list, logging "tagged" on output 0 and ending on output 1.
            Chain(N<OnReportNode>(e), N<ActivateDeckNode>(e, "_deck", deck), N<AddEventTagNode>(e, "_tag", loud, "_tagList", blocked), check, Log(e, "tagged"), End(e));
            Wire(check, 1, End(e));

            e.Run();
            // Starting a new day draws from the active deck; noisy is kept out by its tag, so
            // quiet runs its prepare log.
            Set(Data<Scheduler>(), "_survivalData", Day).StartNewDay();

            // Messages containing "Save" are left out of the comparison.
            Assert.Equal(new[] { "tagged", "quiet" }, Logs.FindAll(l => !l.Contains("Save")));
            Assert.Contains(deck, RG.Lanterix.Survival.EventManager.ActiveDecks);
            Assert.Null(deck.GetRandomEvent());
        }
    
        [Fact]
        public void VariableNodesChangeVariablesThatSaveLoadAndMirrorTheUserStats()
        {
            var save = Data<SaveEvent>();
            var days = Set(Data<GlobalIntVariable>(), "_steamVariableId", "graphs_days");
            var fuel = Set(Data<GlobalFloatVariable>(), "_steamVariableId", "graphs_fuel");
            var e = Canvas<ReportEvent>();
            var local = Set(Data<LocalIntVariable>(), "_lanterixEvent", e);
            // Registering ties each variable to the save event, so CollectData, ResetGame and
            // SendData below reach all three.
            foreach (Variable v in new Variable[] { days, fuel, local }) { v.SaveEvent = save; ((ISaveable)v).Register(); }
            var setDays = N<SetVariableNode>(e, "_variable", days);
            setDays.CreateInput("Data", "Int");
            Wire(N<IntNode>(e, "_value", 5), 0, setDays, 1);
            var getDays = N<GetVariableNode>(e, "_variable", days);
            getDays.CreateOutput("Data", "Int");
            var copy = N<SetVariableNode>(e, "_variable", local);
            copy.CreateInput("Data", "Int");
            Wire(getDays, 0, copy, 1);
            // Its Data input stays unwired, so the preset 2.5 in _data is what gets stored.
            var setFuel = N<SetVariableNode>(e, "_variable", fuel, "_data", 2.5f);
            setFuel.CreateInput("Data", "Float");
            Chain(N<OnReportNode>(e), setDays, copy, N<IncrementIntVariableNode>(e, "_variable", days),
                N<DecrementIntVariableNode>(e, "_variable", local), setFuel, End(e));

            e.Run();

            // Trace: days is set to 5 and copied to local, then days goes up to 6 and local down
            // to 4.
            Assert.Equal((6, 4, 2.5f), (days.Value, local.Value, fuel.Value));
            // The global variables mirror their values into the user stats named by
            // _steamVariableId.
            Steamworks.SteamUserStats.GetStat("graphs_days", out int statDays);
            Steamworks.SteamUserStats.GetStat("graphs_fuel", out float statFuel);
            Assert.Equal((6, 2.5f), (statDays, statFuel));
            string saved = save.CollectData();
            // ResetGame zeroes the values; loading the collected text and sending it brings all
            // three back.
            save.ResetGame();
            Assert.Equal((0, 0), (days.Value, local.Value));
            save.SetLoadedData(saved);
            save.SendData();
            Assert.Equal((6, 4, 2.5f), (days.Value, local.Value, fuel.Value));
        }
    
        [Fact]
        public void EndGameCanvasesShowTranslatedTextAndStoreTheSummaries()
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            // A one-term source in tab-separated form gives Test/Fate an English text with a
            // parameter choice.
            I2.Loc.LocalizationManager.Sources.Add(I2.Loc.LanguageSourceData.FromTsv("Term\tEnglish [en]\nTest/Fate\tThe crew {[0|died/lived]}."));
            var data = Set(Data<EndGameData>(), "_runtimeData", new EndGameRuntimeData());
            Scene<EndGameManager>("_endOfDayListenerList", Data<EndOfDayListenerList>(), "_endGameData", data);
            var id = Data<EndGameTextId>("{\"_id\":\"title\"}");
            var view = new GameObject("EndOfGame");
            // The view stays inactive while its fields are set, so its components find them when
            // it is enabled.
            view.SetActive(false);
            var title = new GameObject("Title");
            title.transform.SetParent(view.transform);
            var label = title.AddComponent<TMPro.TextMeshProUGUI>();
            Set(title.AddComponent<EndGameTextController>(), "_textMesh", label).textId = id;
            var panel = new GameObject("Panel");
            panel.AddComponent<Animator>();
            var manager = Set(Set(view.AddComponent<EndOfGameViewManager>(), "_endGameData", data), "_daysSurvivedPanelEnabled", false);
            foreach (string f in new[] { "_winPanel", "_lostPanel", "_exitToMenuButton", "_shareToSocialButton", "_statsPanel" }) Set(manager, f, panel);
            Set(Set(manager, "_medalsEnabled", false), "_obscurerController", panel.AddComponent<RG.Lanterix.Common.LoadingObscurerController>());
            view.SetActive(true);

            var quest = Canvas<RG.Lanterix.EndGameEditor.EndGameCanvas>("Quest");
            var show = N<DisplayEndGameTextNode>(quest, "_text", new I2.Loc.LocalizedString("Test/Fate"), "_textId", id);
            // Var 0 is created at input 4 and fed by the Bool node, which selects the "lived"
            // wording.
            show.CreateInput("Var 0", "Object");
            Wire(N<BoolNode>(quest), 0, show, 4);
            Chain(N<StartNode>(quest), show, End(quest));
            var fate = Canvas<RG.Lanterix.EndGameEditor.EndGameCanvas>("Fate");
            var session = Canvas<RG.Lanterix.EndGameEditor.EndGameCanvas>("Session");
            var outcome = Canvas<RG.Lanterix.EndGameEditor.EndGameCanvas>("Outcome");
            Chain(N<StartNode>(outcome), N<SetQuestSummaryNode>(outcome, "_endGameCanvas", quest), N<SetCaptainsFateNode>(outcome, "_endGameCanvas", fate),
                N<SetSessionSummaryNode>(outcome, "_endGameCanvas", session), End(outcome));

            // StartCoroutine runs outcome up to its first yield at once, so MainQuestSummary
            // already holds the quest canvas when the next line starts it; Step then advances
            // both.
            manager.StartCoroutine(outcome.Run());
            manager.StartCoroutine(data.RuntimeData.MainQuestSummary.Run());
            EngineLoop.Step();

            // Each summary node stores its canvas in the matching runtime field.
            Assert.Equal((quest, fate, session), (data.RuntimeData.MainQuestSummary, data.RuntimeData.CaptainsFate, data.RuntimeData.SessionSummary));
            Assert.Equal("The crew lived.", label.text);
            Assert.Empty(Errors);
        }
    
        [Fact]
        public void StateNodesChangeCharactersResourcesAndVisualsThroughTheirManagers()
        {
            Survival();
            var food = Data<Resource>("{\"_id\":\"resource_food\"}");
            var stock = Set(Data<PlayerResources>(), "_runtimeResources", new List<GameResource> { new GameResource(food, 2) });
            Scene<ItemManager>("_playerResources", stock);
            var sick = Status("status_sick");
            var strength = Data<CharacterAttribute>();
            Character hero = Hero();
            // A mutable attribute value tied to strength, so GetAttributeById finds it by
            // strength's Id.
            hero.RuntimeData.CurrentAttributes.Add(Set(Set(new CharacterAttributeValue(), "_isMutable", true), "_attribute", strength));
            var window = Data<VisualsData>();
            var lamp = Data<VisualId>();
            var e = Canvas<ReportEvent>();
            var check = N<IfNode>(e);
            // HasStatusNode feeds the If node, which after AddStatusNode takes output 0 into the
            // log; output 1 goes straight to an end node.
            Wire(N<HasStatusNode>(e, "_character", hero, "_status", sick), 0, check, 1);
            var log = Log(e, "food {0}");
            // The log's parameter reads food after SetResourceValueNode, so it shows 7 rather than
            // the starting 2.
            Wire(N<GetResourceValueNode>(e, "_resource", food), 0, log, 2);
            Chain(N<OnReportNode>(e), N<AddStatusNode>(e, "_character", hero, "_status", sick),
                N<ModifyAttributeNode>(e, "_character", hero, "_attribute", strength, "_changeAmount", 0.25f),
                N<SetResourceValueNode>(e, "_resource", food, "_value", 7), N<ShowVisualNode>(e, "_visualsData", window, "_visualId", lamp),
                check, log, End(e));
            Wire(check, 1, End(e));

            e.Run();

            Assert.Equal(new[] { "food 7" }, Logs.FindAll(l => l.StartsWith("food")));
            Assert.Contains(sick, hero.RuntimeData.CurrentStatuses);
            Assert.Equal(0.75f, hero.RuntimeData.GetAttributeById(strength.Id).Value);
            Assert.Equal(7, stock.GetResourceValue(food));
            // ShowVisualNode sets the visual to display in the visuals data's runtime state.
            Assert.Same(lamp, window.RuntimeData.VisualToDisplay);
        }
    }
}
