/*
 * Value node that draws a random SurvivalEvent from a deck and returns it through its single
 * "LanterixEvent" output. It has no flow ports; GetValue does the work when a downstream node asks
 * for output 0. The deck may be inactive, so GetValue switches it on just for the draw and
 * restores its state afterwards. A missing deck and an empty draw both raise a UnityException
 * naming this node's ID.
 */
namespace RG.Lanterix.EventEditor
{
    using System;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.NodeEditor;
    using RG.Lanterix.Survival;

    using UnityEngine;

    [Node(false, "Event Nodes/Get Random Event From Deck Node", 
        new Type[] { 
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
        })]
    public class GetRandomEventFromDeckNode : FunctionNode
    {
        public const string ID = "EE_GetRandomEventFromDeckNode";

        [SerializeField]
        private Deck _deck;



        private const string INPUT_DECK_NAME = "Deck";
        private const string OUTPUT_OUT_NAME = "Event";

        private const string NODE_NAME = "Get Random Event From Deck Node";

        // The deck is the only input, so here it sits at index 0 rather than 1 as in the flow
        // nodes.
        private const int INPUT_DECK_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string NO_EVENTS_AVAILABLE_ERROR = "Deck does not have any available events in {0}";
        private const string DECKS_NULL_OR_NOT_CONNECTED_ERROR = "Input Deck is null or not connected in {0}";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetRandomEventFromDeckNode node = CreateInstance<GetRandomEventFromDeckNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 95);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_DECK_NAME, INPUT_DECK_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "LanterixEvent");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetRandomEventFromDeckNode node = (GetRandomEventFromDeckNode)Create(this.rect.position + new Vector2(20, 20));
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
            if (!Inputs[INPUT_DECK_INDEX].isConnected && _deck == null)
            {
                LogMessage(string.Format(DECKS_NULL_OR_NOT_CONNECTED_ERROR, GetID), Node.EMessageType.ERROR);
            }
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != 0)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[INPUT_DECK_INDEX], ref _deck, canvas);

            // The check comes after the input read, so either a connected input or a stored deck
            // counts; if neither supplies one, the request stops here.
            if (_deck == null)
            {
                throw new UnityException(string.Format(DECKS_NULL_OR_NOT_CONNECTED_ERROR, GetID));
            }


            // Recording the starting state lets the method restore it. For example, an inactive
            // deck has startActive false, is activated, gives up an event and is deactivated
            // again, while an active deck is left untouched.
            bool startActive = _deck.IsActive;


            if(startActive == false)
            {
                _deck.SetActive(true);
            }
            SurvivalEvent survivalEvent = _deck.GetRandomEvent();

            if (startActive == false)
            {
                _deck.SetActive(false);
            }

            // A null result is checked only after the deck state is restored, so the throw leaves
            // the deck as it was found.
            if (survivalEvent == null)
            {
                throw new UnityException(string.Format(NO_EVENTS_AVAILABLE_ERROR, GetID));
            }

            return CastValue<T>(survivalEvent);
        }
    }
}
