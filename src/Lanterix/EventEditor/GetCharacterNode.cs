/*
 * Holds one character stored with the node and hands it to connected nodes as a constant. The
 * serialized _character field is the node's only state. Duplicate carries it into the new node,
 * and GetValue returns it through CastValue after checking the output index and that a character
 * has been set. The NodeEnable, NodeGUI and OnNodeValidate overrides add nothing beyond the base
 * behaviour.
 */
using System;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Type Nodes/Get Character Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(RG.Lanterix.GoalEditor.Goal),
        typeof(ConditionEvent)
    })]

    public class GetCharacterNode : CharacterNode
    {
        // Serialized so the chosen character is saved with the canvas; until one is assigned it is
        // null and GetValue throws.
        [SerializeField]
        private Character _character;

        public const string ID = "getCharacterNode";
        public const string NODE_NAME = "Get Character";
        public const string OUTPUT_NAME = "Out";
        public const int OUTPUT_OUT_INDEX = 0;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            GetCharacterNode node = CreateInstance<GetCharacterNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 90);
            node.name = NODE_NAME;
            node.CreateOutput(OUTPUT_NAME, "Character");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored; Create sets up the rect, name and output, and the copy
            // lands 20 units right and down from this node.
            GetCharacterNode node = (GetCharacterNode)Create(rect.position + new Vector2(20, 20));
            // Carries the chosen character over so the copy outputs the same value as this node.
            node._character = this._character;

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

            // Checked after the output index, so a wrong index is reported before a missing
            // character.
            if (_character == null)
            {
                throw new UnityException("No character provided for Get Character Node!");
            }

            return CastValue<T>(_character);
        }
        // Uses the stored character's own text, so a character must be set first.
        public override string ToString()
        {
            return _character.ToString();
        }
    }
}
