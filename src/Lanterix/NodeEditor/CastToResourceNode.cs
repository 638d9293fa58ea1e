/*
 * Hands an object from a node graph onward, unchanged, through a port typed for resources. Create
 * pairs an Object-typed input with one output. GetValue reads that input only when a consumer
 * requests output 0 and passes the value straight to CastValue with the type T the consumer asked
 * for.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Utility Nodes/Cast To Resource Node", new []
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
    public class CastToResourceNode : EventNode
    {
        public const string ID = "PE_CastToResourceNode";
        public override string GetID { get { return ID; } }

        private const int INPUT_OBJECT_INDEX = 0;
        private const int OUTPUT_RESOURCE_INDEX = 0;

        private const string INPUT_OBJECT_NAME = "Object";
        private const string OUTPUT_RESOURCE_NAME = "Resource";
        private const string NODE_NAME = "Cast To Resource";

        public override Node Create(Vector2 pos)
        {
            CastToResourceNode node = CreateInstance<CastToResourceNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
            // The label is "Resource" but the connection type string is "Resources". Ports
            // elsewhere must use the plural string to match this output's type.
            node.CreateOutput(OUTPUT_RESOURCE_NAME, "Resources");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy comes from Create at this node's position offset by (20, 20), not at pos,
            // and has its own unconnected ports.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Output 0 is the only port Create adds on the output side.
            if (output != OUTPUT_RESOURCE_INDEX)
                throw new NotExistingOutputException(GetID, output);

            object inputObject = GetInputValue<object>(Inputs[INPUT_OBJECT_INDEX], canvas);
            // The object is not inspected here. Whether it fits T is decided entirely inside
            // CastValue.
            return CastValue<T>(inputObject);
        }
    }
}
