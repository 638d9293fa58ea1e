/*
 * Hands an object from a node graph onward, unchanged, through a port typed as an expedition
 * threat. Create pairs an Object-typed input with one output. GetValue reads the input lazily on
 * each request for output 0 and gives the value to CastValue for the type T the consumer requests.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Utility Nodes/Cast To Threat Node", new []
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
    public class CastToThreatNode : EventNode
    {
        public const string ID = "PE_CastToThreatNode";
        public override string GetID { get { return ID; } }

        private const int INPUT_OBJECT_INDEX = 0;
        private const int OUTPUT_THREAT_INDEX = 0;

        private const string INPUT_OBJECT_NAME = "Object";
        private const string OUTPUT_THREAT_NAME = "Threat";
        private const string NODE_NAME = "Cast To Threat";

        public override Node Create(Vector2 pos)
        {
            CastToThreatNode node = CreateInstance<CastToThreatNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
            // The label is "Threat" but the connection type string is "ExpeditionThreat". Matching
            // ports elsewhere must use that type string.
            node.CreateOutput(OUTPUT_THREAT_NAME, "ExpeditionThreat");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // A fresh node from Create is placed at this node's position plus (20, 20). The pos
            // argument and this node's connections are not carried over.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Output 0 is the only output, so any other index is rejected.
            if (output != OUTPUT_THREAT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            object inputObject = GetInputValue<object>(Inputs[INPUT_OBJECT_INDEX], canvas);
            // The object is passed through as read. Whether it converts to T is decided solely by
            // CastValue.
            return CastValue<T>(inputObject);
        }
    }
}
