/*
 * Supplies one character status stored with the node as a constant for event graphs. It follows
 * the same shape as GetCharacterNode: no inputs, one output of connection type
 * "CharacterStatusConnection", and a serialized _status that Duplicate carries over. GetValue
 * rejects any output other than 0 and an unset status before casting the stored value.
 */
using System;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Type Nodes/Get Character Status Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]

    public class GetCharacterStatusNode : CharacterNode
    {
        // Assigned in the editor and saved with the canvas; while null, GetValue throws
        // UnityException.
        [SerializeField]
        private CharacterStatus _status;

        public const string ID = "EE_GetCharacterStatusNode";
        public const string NODE_NAME = "Get Character Status";
        public const string OUTPUT_NAME = "Out";
        public const int OUTPUT_OUT_INDEX = 0;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            GetCharacterStatusNode node = CreateInstance<GetCharacterStatusNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 90);
            node.name = NODE_NAME;
            node.CreateOutput(OUTPUT_NAME, "CharacterStatusConnection");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored; the copy is placed 20 units right and down from this
            // node and gets the same status.
            GetCharacterStatusNode node = (GetCharacterStatusNode)Create(rect.position + new Vector2(20, 20));
            node._status = this._status;

            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_OUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Tested after the output index, so an invalid index is reported first.
            if (_status == null)
            {
                throw new UnityException("No character status provided for Get Character Status Node!");
            }

            return CastValue<T>(_status);
        }

        public override string ToString()
        {
            // Uses the stored status's own text, so a status must be set first.
            return _status.ToString();
        }
    }
}
