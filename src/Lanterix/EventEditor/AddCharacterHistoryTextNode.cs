/*
 * Appends a localized text entry to a character's runtime history inside an event graph, then
 * passes control to the next node. Create lays out the ports in the order the index constants
 * assume. Duplicate copies the stored text and character. Execute reads both inputs, applies the
 * update and runs the node wired to the flow output.
 */
using I2.Loc;
using NodeEditorFramework;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;


namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Add Character History Text", new[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(Goal),
    })]
    public class AddCharacterHistoryTextNode : CharacterNode
    {
        private const string ID = "EE_AddCharacterHistoryText";
        private const string NODE_NAME = "Character History Text";

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_CHARACTER_NAME = "Character";
        private const string INPUT_TEXT_NAME = "Text";
        private const string OUTPUT_OUT_NAME = "Out";

        // Indexes follow the order of the Create calls: flow In is 0, Character is 1 and Text is
        // 2, and the single output Out is 0. If the Create calls are reordered, these must change
        // with them.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_CHARACTER_INDEX = 1;
        private const int INPUT_TEXT_INDEX = 2;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string TERM_NOT_SET_MESSAGE = "Term was not set!";

        // Serialized values kept with the node. Execute passes them by reference to the input
        // reads, so they hold whatever those reads leave in them.
        [SerializeField] private LocalizedString _text;
        [SerializeField] private Character _character;

        #region PROPERTIES

        public override string GetID
        {
            get { return ID; }
        }

        #endregion PROPERTIES

        #region CONSTRUCTORS
        #endregion CONSTRUCTORS

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<AddCharacterHistoryTextNode>();
            // Rect takes x, y, width and height, so the node is drawn 200 by 150 at the given
            // position.
            node.rect = new Rect(pos.x, pos.y, 200, 150);

            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, NodeSideUtilities.Connections.FLOW);
            node.CreateInput(INPUT_CHARACTER_NAME, NodeSideUtilities.Connections.CHARACTER);
            node.CreateInput(INPUT_TEXT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(OUTPUT_OUT_NAME, NodeSideUtilities.Connections.FLOW);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed 20 units right and down of this node's own position, then given
            // the same text and character.
            var node = (AddCharacterHistoryTextNode) Create(rect.position + new Vector2(20, 20));
            node._text = _text;
            node._character = _character;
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
            base.OnNodeValidate();
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_TEXT_INDEX], ref _text, canvas);
            GetInputValue(Inputs[INPUT_CHARACTER_INDEX], ref _character, canvas);

            CheckAreAllFlowOutputsConnected();

            // With no character the history update is skipped, but flow still continues to the
            // next node.
            if (_character != null)
            {
                _character.RuntimeData.AddTextUpdate(_text);
            }

            // Control moves on by calling the node connected to Out, so a chain of nodes runs as
            // nested calls.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>()
                .ExecuteWithErrorHandling(canvas);
        }

    }
}
