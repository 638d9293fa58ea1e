/*
 * Implements a data node with no flow ports that reports a ship system's current level as an
 * integer. Other nodes pull the value through GetValue, which rereads the "Get System Level" input
 * on every call. Because of that, the returned level is the system's level at the moment of the
 * request. Besides the event canvases, the node is also allowed on end-game, goal and condition
 * canvases.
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
        "Ship System Nodes/Get System Level Node",
        new[]{
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(EndGameCanvas),
            typeof(Goal),
            typeof(ConditionEvent)
        })]
    public class GetSystemLevelNode : ResourceNode
    {
        public const string ID = "EE_GetSystemLevelNode";

        [SerializeField]
        private ShipSystem _shipSystem;

        private const int INPUT_SYSTEM_INDEX = 0;
        private const int OUTPUT_LEVEL_INDEX = 0;

        private const string INPUT_SYSTEM_NAME = "Get System Level";
        private const string OUTPUT_LEVEL_NAME = "Level";

        private const string NODE_NAME = "Get System Level";

        private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any system!";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetSystemLevelNode node = ScriptableObject.CreateInstance<GetSystemLevelNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = "Get System Level";

            // The single input and the single output each sit at index 0, which is why the input
            // and output constants share the value.
            node.CreateInput(INPUT_SYSTEM_NAME, "ShipSystem");
            node.CreateOutput(OUTPUT_LEVEL_NAME, "Int");
            
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Only the system reference is carried to the copy. The pos argument is ignored and
            // the copy is offset 20,20 from this node.
            GetSystemLevelNode node = (GetSystemLevelNode)Create(rect.position + new Vector2(20, 20));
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
            // Only output 0 exists. Any other index raises NotExistingOutputException instead of
            // returning a default value.
            if (output != OUTPUT_LEVEL_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[INPUT_SYSTEM_INDEX], ref _shipSystem, canvas);

            // The level is read fresh on each call and returned through CastValue as the caller's
            // requested type T.
            return CastValue<T>(_shipSystem.SystemLevel);
        }
    }

}
