/*
 * Implements a data node that reports whether a ship system is currently available, as a bool on
 * its "Is Available" output. GetValue rereads the system from input 0 on every request and returns
 * its IsAvailable flag. This is the same flag that the enable and disable nodes set, so the answer
 * reflects changes those nodes made earlier in the flow.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Ship System Nodes/Is System Available Node",
        new[]{
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(EndGameCanvas),
            typeof(ConditionEvent)
        })]
    public class IsSystemAvailableNode : ResourceNode
    {
        public const string ID = "EE_IsSystemAvailableNode";

        [SerializeField]
        private ShipSystem _shipSystem;

        private const int INPUT_SYSTEM_INDEX = 0;
        private const int OUTPUT_IS_AVAILABLE_INDEX = 0;

        private const string INPUT_SYSTEM_NAME = "Ship System";
        private const string OUTPUT_IS_AVAILABLE_NAME = "Is Available";

        private const string NODE_NAME = "Is System Available";

        private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any system!";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            IsSystemAvailableNode node = ScriptableObject.CreateInstance<IsSystemAvailableNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = NODE_NAME;

            // With one input and one output, each is port 0, which matches both index constants.
            node.CreateInput(INPUT_SYSTEM_NAME, "ShipSystem");
            node.CreateOutput(OUTPUT_IS_AVAILABLE_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy shares this node's system and sits 20,20 away from it. The pos argument is
            // ignored.
            IsSystemAvailableNode node = (IsSystemAvailableNode)Create(rect.position + new Vector2(20, 20));
            node._shipSystem = _shipSystem;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only output 0 is valid. Any other index throws NotExistingOutputException.
            if (output != OUTPUT_IS_AVAILABLE_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[INPUT_SYSTEM_INDEX], ref _shipSystem, canvas);

            // The flag is read fresh for each request, so a system disabled earlier in the same
            // run reports false.
            return CastValue<T>(_shipSystem.IsAvailable);
        }
    }

}
