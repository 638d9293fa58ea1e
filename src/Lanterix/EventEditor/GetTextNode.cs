/*
 * Value node that returns a localized string stored on the node itself. It has no inputs and one
 * "LocalizedString" output; GetValue casts the stored _text to the requested type for output 0 and
 * throws for any other output index.
 */
namespace RG.Lanterix.EventEditor
{
    using I2.Loc;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.NodeEditor;

    using UnityEngine;
    using System;

    [Node(false, "Text Nodes/Get Text Node",
            new Type[]
            {
                typeof(SurvivalEvent),
                typeof(SystemEvent),
                typeof(NodeFunction),
                typeof(SystemStatusEvent),
                typeof(ExpeditionEvent),
                typeof(ReportEvent),
                typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
            })]
    public class GetTextNode : MessageNode
    {
        public const string ID = "EE_GetTextNode";

        // The text this node supplies; Duplicate copies it, and nothing in this class changes it
        // after that.
        [SerializeField]
        private LocalizedString _text;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetTextNode node = CreateInstance<GetTextNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 70);
            node.name = "Get Text";
            node.CreateOutput("Out", "LocalizedString");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Create adds only the output, so copying _text is all the state the duplicate needs.
            GetTextNode node = (GetTextNode)Create(this.rect.position + new Vector2(20, 20));
            node._text = this._text;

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
            if (output != 0)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // No input is read, so every request returns the same stored text.
            return CastValue<T>(_text);
        }
    }
}
