/*
 * Implements a flow node that brings a ship system back online. Execute reads the system from
 * input 1, marks it available and passes empty strings as the disabled title and description. It
 * then runs the node linked to "Out". It reverses the two changes DisableSystemNode makes to a
 * ShipSystem.
 */
using RG.Lanterix.Survival;
using NodeEditorFramework;
using UnityEngine;
using I2.Loc;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Ship System Nodes/Enable System Node",
        new[]{
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class EnableSystemNode : ResourceNode
    {
        public const string ID = "EE_EnableSystemNode";

        [SerializeField]
        private ShipSystem _shipSystem;

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_SYSTEM_NAME = "Ship System";

        private const string OUTPUT_OUT_NAME = "Out";

        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_SYSTEM_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";

        private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any ship system!";

        public override string GetID => ID;
        
        public override Node Create(Vector2 pos)
        {
            EnableSystemNode node = ScriptableObject.CreateInstance<EnableSystemNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 130);
            node.name = "Enable System";

            // The flow input is created first and the system input second, giving them the Inputs
            // indices 0 and 1 that the constants expect.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_SYSTEM_NAME, "ShipSystem");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }        
        
        public override Node Duplicate(Vector2 pos)
        {
            // The copy keeps the same system but is positioned at this node's rect plus 20,20, not
            // at pos.
            EnableSystemNode node = (EnableSystemNode)Create(rect.position + new Vector2(20, 20));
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

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_SYSTEM_INDEX], ref _shipSystem, canvas);
            
            // Both the flag and the reason are updated before the next node runs, so anything
            // downstream already sees the system as available.
            _shipSystem.IsAvailable = true;
            _shipSystem.SetDisabledReason(string.Empty, string.Empty);

            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
