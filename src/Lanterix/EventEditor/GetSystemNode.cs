/*
 * Implements a pass-through data node that exposes a ship system on its "Ship System" output so
 * other nodes can use it. Each GetValue call rereads input 0 into the serialized field and then
 * returns that field. Downstream nodes therefore receive the system as it stands after the latest
 * input read. Unlike the level node, this node is not listed for goal canvases.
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
        "Ship System Nodes/Get System Node",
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
    public class GetSystemNode : ResourceNode
    {
        public const string ID = "EE_GetSystemNode";

        [SerializeField]
        private ShipSystem _shipSystem;

        private const int INPUT_SYSTEM_INDEX = 0;
        private const int OUTPUT_SYSTEM_INDEX = 0;

        private const string INPUT_SYSTEM_NAME = "Get System";
        private const string OUTPUT_SYSTEM_NAME = "Ship System";

        private const string NODE_NAME = "Get System";

        private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any system!";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetSystemNode node = ScriptableObject.CreateInstance<GetSystemNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = "Get System";

            // Input and output are each the first port of their kind, so both index constants are
            // 0. The output uses the same "ShipSystem" port type as the input, so it can feed
            // other ShipSystem inputs.
            node.CreateInput(INPUT_SYSTEM_NAME, "ShipSystem");
            node.CreateOutput(OUTPUT_SYSTEM_NAME, "ShipSystem");
            
            return node;
        }        
        
        public override Node Duplicate(Vector2 pos)
        {
            // The copy holds the same system reference and is placed at this node's position plus
            // 20,20. The pos parameter is not consulted.
            GetSystemNode node = (GetSystemNode)Create(rect.position + new Vector2(20, 20));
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
            // A request for any output other than 0 throws NotExistingOutputException.
            if (output != OUTPUT_SYSTEM_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[INPUT_SYSTEM_INDEX], ref _shipSystem, canvas);

            return CastValue<T>(_shipSystem);
        }
    }
    
}
