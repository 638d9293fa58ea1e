/*
 * Flow node, offered on survival, report, system, function, system status and expedition canvases,
 * that stores a localized term as the runtime value of a DynamicEndGameText asset. Execute reads
 * the term from its Term input, writes it into the asset's runtime data and then runs the node on
 * its single Flow output. It creates only a flow input and a term input. Character and item are
 * kept on the node and copied by Duplicate.
 */
using I2.Loc;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Core.SaveSystem;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Functions/Set Dynamic End Game Text", new System.Type[] {typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent)})]
    public class SetEndGameTextNode : LanterixNode
    {
        public const string ID = "EGC_SetEndGameText";
        public override string GetID => ID;

        // These indices match the order of the inputs added in Create: flow 0, term 1.
        private const int FLOW_INPUT_INDEX = 0;
        private const int TEXT_INPUT_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string NODE_NAME = "Set dynamic end game text";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string TEXT_INPUT_NAME = "Term";
        private const int OFFSET = 4;

        [SerializeField] private LocalizedString _text = null;
        [SerializeField] private Character _character = null;
        [SerializeField] private IItem _item = null;

        [SerializeField] private DynamicEndGameText _endgameText;
        
        bool _showTermProperty = false;
        string _termButtonMessage = "Show";

        public override Node Create(Vector2 pos)
        {
            SetEndGameTextNode node = CreateInstance<SetEndGameTextNode>();
            // Made wider than the display node, 400 instead of 300.
            node.rect = new Rect(pos.x, pos.y, 400, 105);
            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(TEXT_INPUT_NAME, "LocalizedString");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used. The copy is placed 20 units right and down from this
            // node and takes the same DynamicEndGameText reference, so both nodes write to one
            // asset.
            SetEndGameTextNode node = (SetEndGameTextNode)Create(rect.position + new Vector2(20f, 20f));
            node._text = _text;
            node._character = _character;
            node._item = _item;
            node._endgameText = _endgameText;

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
            CheckAreAllFlowOutputsConnected();

            // The term is read into the node's field by ref before it is passed on to the asset.
            GetInputValue(Inputs[TEXT_INPUT_INDEX], ref _text, canvas);
            
            // The value goes into the referenced asset rather than the node, so any other code
            // reading that DynamicEndGameText's runtime data sees it. _endgameText has to be
            // assigned for this to run.
            _endgameText.RuntimeData.RuntimeValue = _text;
            
            //execute next node
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
