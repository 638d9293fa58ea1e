/*
 * Reads one attribute value from a character and exposes it as a float output for other graph
 * nodes. There are no flow ports. Create lays out a character input and the float output.
 * Duplicate copies the stored character and attribute. GetValue rereads the character input on
 * each request, looks up the attribute in the character's runtime data and returns its value.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get Attribute Value Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas)
    })]
    public class GetAttributeValueNode : CharacterNode
    {
        private const string OUTPUT_NAME = "Attribute";
        private const string INPUT_NAME = "Character";
        private const int CHARACTER_INPUT_INDEX = 0;

        private const int OUTPUT_INDEX = 0;
        private const string NODE_NAME = "Get Attribute Value";
        public const string ID = "getAttributeValueNode";

        [SerializeField] private Character _character;
        // No input port feeds this field. The attribute comes only from the serialized value,
        // which Duplicate carries over.
        [SerializeField] private CharacterAttribute _attribute;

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
            GetAttributeValueNode node = CreateInstance<GetAttributeValueNode>();
            // Rect takes x, y, width and height, giving a 175 by 50 node.
            node.rect = new Rect(pos.x, pos.y, 175, 50);

            node.name = NODE_NAME;
            // The input's connection type is the same "Character" string as its label.
            node.CreateInput(INPUT_NAME, INPUT_NAME);
            node.CreateOutput(OUTPUT_NAME, NodeSideUtilities.Connections.FLOAT);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetAttributeValueNode getStatusNode = (GetAttributeValueNode) Create(rect.position + new Vector2(20, 20));
            getStatusNode._character = _character;
            getStatusNode._attribute = _attribute;
            return getStatusNode;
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

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only output 0 exists. Any other index throws NodeOutputNotFoundException before the
            // character is read.
            if (output != 0)
            {
                throw new NodeOutputNotFoundException(output, ID);
            }

            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);

            // The lookup goes by the attribute's Id in the character's runtime data, so it yields
            // that character's current value rather than a shared default.
            CharacterAttributeValue attributeValue = _character.RuntimeData.GetAttributeById(_attribute.Id);

            float attributeSum = attributeValue.Value;

            // The float is passed through CastValue, so callers request it as T, usually float to
            // match the FLOAT port.
            return CastValue<T>(attributeSum);
        }
    }
}
