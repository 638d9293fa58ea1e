/*
 * Flow node that unlocks the medal tied to a goal. It takes flow on a multi-connection In input
 * and a goal on an input of connection type "CNE_Goal". Execute takes the goal from that input,
 * passes it to UnlockMedal on the MissionManager singleton and then runs the node connected to
 * Out.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Mission/Unlock Medal Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(Goal),
        typeof(SystemEvent),
    })]
    public class UnlockMedalNode : EventNode
    {
        public const string ID = "SE_UnlockMedalNode";
        private const string NODE_NAME = "Unlock medal";

        private const string INPUT_FLOW_NAME = "In";
        private const string INPUT_GOAL_NAME = "Goal";
        private const string OUTPUT_FLOW_NAME = "Out";

        private const int INPUT_FLOW_INDEX = 0;
        // The goal input is index 1 because Create adds the flow input first.
        private const int INPUT_GOAL_INDEX = 1;
        private const int OUTPUT_FLOW_INDEX = 0;
        
        // Serialized goal, copied by Duplicate and passed by ref to GetInputValue, which can
        // replace it with the connected goal.
        [SerializeField]
        private Goal _goal;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            UnlockMedalNode node = CreateInstance<UnlockMedalNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 200);

            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_FLOW_NAME, "Flow");
            node.CreateInput(INPUT_GOAL_NAME, "CNE_Goal");
            node.CreateOutput(OUTPUT_FLOW_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            UnlockMedalNode node = (UnlockMedalNode) Create(rect.position + new Vector2(20, 20));
            node._goal = _goal;

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {

        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_GOAL_INDEX], ref _goal, canvas);
            // The medal is unlocked before any downstream node runs.
            MissionManager.Instance.UnlockMedal(_goal);
            Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
