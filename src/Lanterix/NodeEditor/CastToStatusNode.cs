/*
 * Hands an object from a node graph onward, unchanged, through a port typed for character status.
 * Create pairs an Object-typed input with one output. GetValue re-reads the input each time a
 * consumer requests output 0 and passes the value to CastValue for the type T that consumer asks
 * for.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Utility Nodes/Cast To Status Node", new []
    {
        typeof(GoalEditor.Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class CastToStatusNode : EventNode
    {
        public const string ID = "PE_CastToStatus";
        public override string GetID { get { return ID; } }

        private const int INPUT_OBJECT_INDEX = 0;
        private const int OUTPUT_CHARACTER_INDEX = 0;

        private const string INPUT_OBJECT_NAME = "Object";
        private const string OUTPUT_STATUS_NAME = "Status";
        private const string NODE_NAME = "Cast To Status";

        public override Node Create(Vector2 pos)
        {
            CastToStatusNode node = CreateInstance<CastToStatusNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
            // The output's connection type is the literal "CharacterStatusConnection", while its
            // label is OUTPUT_STATUS_NAME. Changing either leaves the other as it is.
            node.CreateOutput(OUTPUT_STATUS_NAME, "CharacterStatusConnection");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored. The copy sits 20 units right and down of this node and
            // starts with new, unconnected ports.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // OUTPUT_CHARACTER_INDEX is 0, the single output made in Create.
            if (output != OUTPUT_CHARACTER_INDEX)
                throw new NotExistingOutputException(GetID, output);

            object inputObject = GetInputValue<object>(Inputs[INPUT_OBJECT_INDEX], canvas);
            // No type test happens here. The conversion to T, and any failure of it, is left to
            // CastValue.
            return CastValue<T>(inputObject);
        }
    }
}
