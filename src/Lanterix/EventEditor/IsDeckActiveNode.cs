/*
 * Value node that reports whether a deck is active. Its one input supplies the deck and its one
 * "Bool" output carries the result; GetValue reads the deck into _deck and returns its IsActive
 * flag, converted with CastValue. Unlike the random-event node, it changes no deck state.
 */
namespace RG.Lanterix.EventEditor
{
    using System;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.GoalEditor;
    using RG.Lanterix.NodeEditor;
    using RG.Lanterix.Survival;

    using UnityEngine;

    /// <summary>
    /// The type list here is longer than on the deck flow nodes, adding Goal, EndGameCanvas and
    /// ConditionEvent.
    /// </summary>
    [Node(false, "Event Nodes/Is Deck Active Node", 
        new Type[] {
            typeof(SurvivalEvent),
            typeof(Goal),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
            typeof(ConditionEvent),
        })]
    public class IsDeckActiveNode : FunctionNode
    {
        public const string ID = "EE_IsDeckActiveNode";

        // Fallback deck; validation accepts it in place of a connected input, and each GetValue
        // call passes it by reference to the input read.
        [SerializeField]
        private Deck _deck;
        


        private const string INPUT_DECK_NAME = "Deck";
        private const string OUTPUT_IS_ACTIVE_NAME = "Is Active";

        private const string NODE_NAME = "Is Deck Active";

        // With no flow port, the deck input is input 0.
        private const int INPUT_DECK_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string DECKS_NULL_OR_NOT_CONNECTED_ERROR = "Input Deck is null or not connected in {0}";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            IsDeckActiveNode node = CreateInstance<IsDeckActiveNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 95);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_DECK_NAME, INPUT_DECK_NAME);
            node.CreateOutput(OUTPUT_IS_ACTIVE_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            IsDeckActiveNode node = (IsDeckActiveNode)Create(this.rect.position + new Vector2(20, 20));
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
            // An error is logged only when the input is unconnected and no deck is stored.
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
            // The flag is read at request time, so it reflects any activation done earlier in the
            // same run.
            return CastValue<T>(_deck.IsActive);
        }
    }
}
