/*
 * Builds the fixture that the goal tests share. The constructor creates the save event, the
 * end-of-day listener list, the gold medal and the reference list. The helpers fill serialized
 * fields by name, assemble goal graphs, register a mission with its mission data, and set up a
 * survival scene on an inactive GameObject before activating it. Tests call Missions before Scene,
 * because Scene passes MissionData into the managers. References resolves save ids back to the
 * objects the helpers add to it.
 */
using System.Collections.Generic;
using System.Linq;
using Lanterix.Tests.Core;
using NodeEditorFramework;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Lanterix.Tests.Goals
{
    /// <summary>The assets a survival run's goals rest on, a survival scene holding the managers, and goal graphs made as the assets hold them.</summary>
    public abstract class GoalsWorld : CoreWorld
    {
        /// <summary>
        /// Save carries the game data tag, version 3 and Refs as its reference list; the mission,
        /// mission data, stats manager and goal manager all use it.
        /// </summary>
        protected readonly SaveEvent Save;
        protected readonly EndOfDayListenerList EndOfDay;
        protected readonly Medal Gold;
        protected readonly References Refs;
        /// <summary>
        /// These are set by Missions and Scene and stay null until those run. Stats, Glow and Goals
        /// point into the last scene built.
        /// </summary>
        protected Mission Mission;
        protected MissionManagerData MissionData;
        protected GoalManager Goals;
        protected GoalsGlowController Glow;
        protected StatsManager Stats;

        protected GoalsWorld()
        {
            Refs = ScriptableObject.CreateInstance<References>();
            Save = Set(Data<SaveEvent>("{\"_dataTag\":\"game\",\"_saveVersion\":3}"), "_objectsReferenceList", Refs);
            EndOfDay = ScriptableObject.CreateInstance<EndOfDayListenerList>();
            Gold = Named(ScriptableObject.CreateInstance<Medal>(), "gold");
        }

        /// <summary>Sets the serialized fields (name, value pairs) as the engine's loader does.</summary>
        protected static T Set<T>(T target, params object[] fields)
        {
            // fields alternates names and values; an odd count makes fields[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2) SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        protected static T Named<T>(T asset, string name) where T : Object
        {
            asset.name = name;
            return asset;
        }

        protected static Image Image(string name) => new GameObject(name).AddComponent<Image>();

        /// <summary>A goal whose graph runs Start -> first ... last -> End Flow.</summary>
        protected static Goal MakeGoal(string name, int priority = 0, params LanterixNode[] flow)
        {
            // The name is used both as the asset name and as the localized _name. The StartNode
            // created with the goal as canvas heads the chain.
            Goal goal = Set(Named(ScriptableObject.CreateInstance<Goal>(), name), "_name", new I2.Loc.LocalizedString(name), "_priority", priority);
            LanterixNode last = Node.Create<StartNode>(Vector2.zero, goal);
            // Each node is linked from the previous node's first output to its own first input,
            // and a new EndFlowNode ends the chain. A node already in goal.nodes is not added
            // twice.
            foreach (LanterixNode node in flow.Append(Node.Create<EndFlowNode>(Vector2.zero, goal)))
            {
                if (!goal.nodes.Contains(node)) goal.nodes.Add(node);
                last.Outputs[0].ApplyConnection(node.Inputs[0]);
                last = node;
            }
            return goal;
        }

        /// <summary>A goal whose graph finishes it as achieved or failed, then runs the given nodes.</summary>
        protected static Goal Finishing(string name, bool achieved, int priority = 0, params LanterixNode[] then)
        {
            // The finish node is created without a canvas and placed first in the flow. Its _goal
            // can be filled only after the goal that holds it exists.
            FinishGoalNode finish = Set(ScriptableObject.CreateInstance<FinishGoalNode>().Create(Vector2.zero) as FinishGoalNode, "_isAchieved", achieved);
            Goal goal = MakeGoal(name, priority, then.Prepend(finish).ToArray());
            SetField(finish, "_goal", goal);
            return goal;
        }

        /// <summary>
        /// Creates a node of type T without a canvas and applies the given name and value pairs to
        /// it.
        /// </summary>
        protected static T Make<T>(params object[] fields) where T : Node => Set((T)ScriptableObject.CreateInstance<T>().Create(Vector2.zero), fields);

        /// <summary>The mission with its goals rewarding gold, registered on the save, as the current one of the mission data.</summary>
        protected void Missions(List<MedalRequirement> requirements, params Goal[] goals)
        {
            // Each given goal rewards Gold, and the mission has no additional goals.
            Mission = Set(Named(ScriptableObject.CreateInstance<Mission>(), "mission"), "_saveEvent", Save, "_additionalGoals", new List<Goal>(), "_requirements", requirements,
                "_goals", goals.Select(g => new MedalReward { Goal = g, Medal = Gold, DisplayTextBold = true }).ToList());
            Mission.Register();
            MissionList list = Set(ScriptableObject.CreateInstance<MissionList>(), "_missions", new List<Mission> { Mission });
            MissionData = Set(ScriptableObject.CreateInstance<MissionManagerData>(), "_saveEvent", Save, "_missionsLists", new List<MissionList> { list });
            MissionData.Register();
            MissionData.CurrentMission = Mission;
            // The goals and the mission go into Refs so the save can resolve them by id.
            Refs.Objects.AddRange(goals.Append<Object>(Mission));
        }

        /// <summary>The survival scene: captain with a personal goal, mission, stats and goal managers; runs its first frame.</summary>
        protected GoalManager Scene(Goal personal, int day = 1)
        {
            // The captain's static data names the personal goal and its runtime data marks it as
            // captain; it is the crew's only member.
            var captain = Set(ScriptableObject.CreateInstance<Character>(), "_staticData", Set(new StaticCharacterData(), "_personalGoal", personal),
                "_runtimeData", new RuntimeCharacterData { IsCaptain = true });
            var crew = Set(ScriptableObject.CreateInstance<CharacterList>(), "_characters", new List<Character> { captain });
            var survival = ScriptableObject.CreateInstance<SurvivalData>();
            survival.CurrentDay = day;
            Refs.Objects.Add(personal);

            var go = new GameObject("Survival");
            // The GameObject stays inactive until every serialized field is set, so the components
            // first run with those fields filled.
            go.SetActive(false);
            Set(go.AddComponent<CharacterManager>(), "_characterList", crew);
            Set(go.AddComponent<MissionManager>(), "_missionManagerData", MissionData);
            Stats = Set(go.AddComponent<StatsManager>(), "_saveEvent", Save);
            Glow = Set(go.AddComponent<GoalsGlowController>(), "_checkmark", Image("Checkmark"), "_highlight", Image("Highlight"));
            Goals = Set(go.AddComponent<GoalManager>(), "_saveEvent", Save, "_missionManagerData", MissionData, "_goalsGlowController", Glow,
                "_survivalData", survival, "_endOfDay", EndOfDay, "_activeGoals", new List<Goal>(), "_achievedGoals", new List<Goal>(),
                "_failedGoals", new List<Goal>(), "_goalsUpdateLocalization", ScriptableObject.CreateInstance<GoalsUpdateLocalization>());
            go.SetActive(true);
            // One frame runs the components' start-up. Errors.Clear then drops whatever was
            // collected, so tests see only later errors.
            EngineLoop.Step();
            Errors.Clear();
            return Goals;
        }

        /// <summary>
        /// NotifyEndOfDay returns an enumerator; one MoveNext runs it only up to its first yield,
        /// and later steps are not driven.
        /// </summary>
        protected void EndTheDay() => EndOfDay.NotifyEndOfDay().MoveNext();

        protected static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>The save's lookup of saved objects by their save ids.</summary>
    public class References : ObjectsReferenceList
    {
        public readonly List<Object> Objects = new List<Object>();
        /// <summary>
        /// Filled by Build from Objects; null before Build and after Destroy.
        /// </summary>
        Dictionary<string, Object> _byId;

        /// <summary>
        /// Distinct lets the same object be listed twice. Two different objects with the same ID
        /// make ToDictionary throw, and any object that is not ISaveable fails the cast.
        /// </summary>
        public override void Build() => _byId = Objects.Distinct().ToDictionary(o => ((ISaveable)o).ID);
        public override void Destroy() => _byId = null;
        /// <summary>
        /// An unknown id throws KeyNotFoundException.
        /// </summary>
        public override Object GetReferenceObjectByGUID(string id) => _byId[id];
    }
}
