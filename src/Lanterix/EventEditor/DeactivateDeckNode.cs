/*
 * Flow node that switches a deck off when execution reaches it and then hands control to the node
 * on its flow output. Ports are created as flow input 0, deck input 1 and flow output 0, matching
 * the index constants. Execute reads the deck from the input into _deck, calls SetActive(false),
 * checks that the flow outputs are connected and runs the next node. OnNodeValidate reports an
 * error when neither a connection nor a stored deck supplies a deck.
 */
namespace RG.Lanterix.EventEditor
{
    using System;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.NodeEditor;
    using RG.Lanterix.Survival;

    using UnityEngine;

    [Node(false, "Event Nodes/Deactivate Deck Node", 
        new Type[] {
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
        })]
    public class DeactivateDeckNode : FunctionNode
    {
        public const string ID = "EE_DeactivateDeckNode";

        [SerializeField]
        private Deck _deck;



        private const string INPUT_IN_NAME = "In";
        private const string INPUT_DECK_NAME = "Deck";
        private const string OUTPUT_OUT_NAME = "Out";

        private const string NODE_NAME = "Deactivate Deck";

        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_DECK_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string DECKS_NULL_OR_NOT_CONNECTED_ERROR = "Input Deck is null or not connected in {0}";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            DeactivateDeckNode node = CreateInstance<DeactivateDeckNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 95);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_DECK_NAME, INPUT_DECK_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed 20 units right and down from this node, ignoring the pos
            // argument, and keeps the same deck reference.
            DeactivateDeckNode node = (DeactivateDeckNode)Create(this.rect.position + new Vector2(20, 20));
            node._deck = this._deck;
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

            // Same rule as the activate node: only the case of no connection and no stored deck is
            // flagged.
            if (!Inputs[INPUT_DECK_INDEX].isConnected && _deck == null)
            {
                LogMessage(string.Format(DECKS_NULL_OR_NOT_CONNECTED_ERROR, GetID), Node.EMessageType.ERROR);
            }
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_DECK_INDEX], ref _deck, canvas);
            // The deck state changes before CheckAreAllFlowOutputsConnected runs and before the
            // next node executes.
            _deck.SetActive(false);
            
            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
