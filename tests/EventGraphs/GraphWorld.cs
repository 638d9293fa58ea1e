using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using I2.Loc;
using NodeEditorFramework;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace Lanterix.Tests.EventGraphs
{
    /// <summary>A fresh engine for each test, graphs built in code as their assets hold them, and the managers the nodes reach.</summary>
    public abstract class GraphWorld : IDisposable
    {
        protected readonly List<string> Logs = new List<string>(), Errors = new List<string>();
        readonly string _folder = Path.Combine(Path.GetTempPath(), "graph-tests", Guid.NewGuid().ToString("N"));

        protected GraphWorld()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            EngineLoop.Logged += (text, stack, type) => (type == LogType.Log ? Logs : Errors).Add(text);
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>A canvas with empty parameter lists, as a new asset has.</summary>
        protected static T Canvas<T>(string name = "Graph") where T : NodeCanvas
        {
            T canvas = ScriptableObject.CreateInstance<T>();
            canvas.name = name;
            foreach (string list in new[] { "_characterParameters", "_itemParameters" })
                if (Find(typeof(T), list) != null) Set(canvas, list, Activator.CreateInstance(Find(typeof(T), list).FieldType));
            return canvas;
        }

        /// <summary>A node made by its own Create on canvas, with serialized fields given as name/value pairs.</summary>
        protected static T N<T>(NodeCanvas canvas, params object[] fields) where T : Node
        {
            T node = Node.Create<T>(Vector2.zero, canvas);
            for (int i = 0; i < fields.Length; i += 2) Set(node, (string)fields[i], fields[i + 1]);
            return node;
        }

        /// <summary>Connects output o of from to input i of to.</summary>
        protected static void Wire(Node from, int o, Node to, int i = 0) => from.Outputs[o].ApplyConnection(to.Inputs[i]);

        /// <summary>Chains flow nodes: each one's output 0 into the next one's input 0.</summary>
        protected static void Chain(params Node[] nodes)
        {
            for (int i = 1; i < nodes.Length; i++) Wire(nodes[i - 1], 0, nodes[i]);
        }

        /// <summary>A debug-log node writing text (flow in 0, text 1, Param 0 at 2; out 0).</summary>
        protected static Node Log(NodeCanvas canvas, string text) => N<RG.Lanterix.NodeEditor.DebugLogNode>(canvas, "_textInput", text);

        /// <summary>A node function whose "Decision" input the returned node reads, as a choice hands its decision to a graph.</summary>
        protected static NodeFunction Asking(out Node decision)
        {
            var f = Canvas<NodeFunction>("Ask");
            Set(f, "_inputs", new[] { new NodeFunctionConnectionDefinition { ConnectionName = "Decision", ConnectionTypeId = "PlayerDecision" } });
            decision = N<GetInputValueNode>(f, "_inputDefinition", f.Inputs[0]);
            decision.CreateOutput("Value", "PlayerDecision");
            return f;
        }

        protected static Node End(NodeCanvas canvas) => N<EndFlowNode>(canvas);

        protected static T Data<T>(string json = null) where T : ScriptableObject
        {
            T data = ScriptableObject.CreateInstance<T>();
            if (json != null) JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        /// <summary>The serialized fields that a scene or asset would hold, set as the engine's loader does.</summary>
        protected static T Set<T>(T target, string field, object value)
        {
            FieldInfo f = Find(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, value);
            return target;
        }

        static FieldInfo Find(Type t, string field)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>A scene component whose serialized fields are in place before it wakes.</summary>
        protected static T Scene<T>(params object[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
            go.SetActive(true);
            return c;
        }

        protected static Character Hero(params CharacterStatus[] statuses)
        {
            Character c = Data<Character>();
            Set(c, "_runtimeData", new RuntimeCharacterData());
            foreach (CharacterStatus s in statuses) c.RuntimeData.AddStatus(s);
            return c;
        }

        protected static CharacterStatus Status(string id, string json = "") => Data<CharacterStatus>("{\"_guid\":\"" + id + "\"" + json + "}");

        protected SurvivalData Day;
        protected ExpeditionData Expedition;
        protected StatsManager Stats;
        protected EndOfDayListenerList Eod;

        /// <summary>The managers of a survival scene that the nodes reach for the day, the expedition and the stats.</summary>
        protected void Survival()
        {
            Day = Data<SurvivalData>();
            Day.CurrentDay = 1;
            Expedition = Data<ExpeditionData>();
            Expedition.ResetData();
            Eod = Data<EndOfDayListenerList>();
            Scene<EndOfDayManager>("Data", Day, "ListenerList", Eod, "ComputerLampsListenerList", Data<ComputerLampsListenerList>(), "RationingListenerList", Data<RationingListenerList>());
            Scene<ExpeditionManager>("_endOfDayListenerList", Eod, "_expeditionData", Expedition);
            Stats = Scene<StatsManager>("_saveEvent", Data<SaveEvent>(), "_survivalData", Day);
        }

        /// <summary>A deck holding the events, each with the same chance.</summary>
        protected static Deck Deck(params SurvivalEvent[] events) => Set(Data<Deck>(), "_survivalEvents",
            Array.ConvertAll(events, e => Set(Set(new SurvivalEventDeckArrayElement(), "_survivalEvent", e), "_probability", 0.5f)));

        /// <summary>The event manager of a survival scene, with its active decks and tag list.</summary>
        protected static TestEventManager Events(EventTagList tags = null)
        {
            var list = Set(Data<ActiveDecksListenerList>(), "_activeDecks", new List<Deck>());
            Set(list, "_eventTagList", tags ?? Set(Data<EventTagList>(), "_eventTags", new List<EventTag>()));
            return Scene<TestEventManager>("_listenerList", list);
        }
    }

    /// <summary>The survival scene's event manager without its views (the choice cards and goal updates).</summary>
    public class TestEventManager : EventManager
    {
        void Awake() => eventManager = this;
        protected override ChoiceCardController GetChoice() => null;
        protected override void ShowGoalsUpdate(LocalizedString term, LocalizedString goalName) { }
    }
}
