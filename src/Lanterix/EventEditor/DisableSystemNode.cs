/*
 * Implements a flow node that takes a ship system offline and records why. Execute reads the
 * system from input 1 and a localized title and description from inputs 2 and 3. It marks the
 * system unavailable, hands it the title and description as the disabled reason, and then runs the
 * node linked to "Out". EnableSystemNode changes the same two ShipSystem members in the opposite
 * direction.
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
        "Ship System Nodes/Disable System Node",
        new[]{
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class DisableSystemNode : ResourceNode
    {
        public const string ID = "EE_DisableSystemNode";

        [SerializeField]
        private ShipSystem _shipSystem;

        // These serialized texts are the starting values for the disabled reason. Execute passes
        // them by ref to GetInputValue, which may replace them with the values on the Title and
        // Description inputs.
        [SerializeField]
        private LocalizedString _disabledSystemDescription;

        [SerializeField]
        private LocalizedString _disabledSystemTitle;

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_SYSTEM_NAME = "Ship System";
        private const string INPUT_TITLE_TERM_NAME = "Title";
        private const string INPUT_DESCRIPTION_TERM_NAME = "Description";

        private const string OUTPUT_OUT_NAME = "Out";

        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_SYSTEM_INDEX = 1;
        private const int INPUT_TITLE_TERM_INDEX = 2;
        private const int INPUT_DESCRIPTION_TERM_INDEX = 3;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";

        private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any ship system!";

        private bool _showTermProperty = false;
        private string _termButtonMessage = "Show";

        public override string GetID => ID;
        
        public override Node Create(Vector2 pos)
        {
            DisableSystemNode node = ScriptableObject.CreateInstance<DisableSystemNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 130);
            node.name = "Disable System";

            // Creation order fixes the indices used in Execute: In is 0, Ship System 1, Title 2
            // and Description 3.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_SYSTEM_NAME, "ShipSystem");
            node.CreateInput(INPUT_TITLE_TERM_NAME, "LocalizedString");
            node.CreateInput(INPUT_DESCRIPTION_TERM_NAME, "LocalizedString");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }        
        
        public override Node Duplicate(Vector2 pos)
        {
            // Only the system reference is copied, so the title and description of the copy start
            // unset. The pos argument is ignored in favour of a fixed 20,20 offset from this node.
            DisableSystemNode node = (DisableSystemNode)Create(rect.position + new Vector2(20, 20));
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

            // Both texts are fetched before the system is touched, so IsAvailable and the disabled
            // reason are then set back to back.
            GetInputValue(Inputs[INPUT_TITLE_TERM_INDEX], ref _disabledSystemTitle, canvas);
            GetInputValue(Inputs[INPUT_DESCRIPTION_TERM_INDEX], ref _disabledSystemDescription, canvas);

            // Availability is cleared first and the reason set second. Both happen before flow
            // continues, so downstream nodes already see the system as disabled.
            _shipSystem.IsAvailable = false;
            _shipSystem.SetDisabledReason(_disabledSystemTitle, _disabledSystemDescription);

            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
