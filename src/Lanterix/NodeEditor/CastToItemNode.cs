/*
 * Hands an object from a node graph onward, unchanged, through a port typed as an item. Create
 * pairs an Object-typed input with one output. GetValue reads that input only when a consumer asks
 * for it and passes the value to CastValue for whatever type T the consumer requests.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Utility Nodes/Cast To Item Node", new []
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
    public class CastToItemNode : EventNode
    {
        public const string ID = "PE_CastToItem";
        public override string GetID { get { return ID; } }

        private const int INPUT_OBJECT_INDEX = 0;
        private const int OUTPUT_CHARACTER_INDEX = 0;

        private const string INPUT_OBJECT_NAME = "Object";
        private const string OUTPUT_CHARACTER_NAME = "Item";
        private const string NODE_NAME = "Cast To Item";

        public override Node Create(Vector2 pos)
        {
            CastToItemNode node = CreateInstance<CastToItemNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
            // The output's connection type is the OUTPUT_CHARACTER_NAME string itself, "Item".
            // Renaming that constant would change the port's type as well as its label.
            node.CreateOutput(OUTPUT_CHARACTER_NAME, OUTPUT_CHARACTER_NAME);
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is built by Create at this node's position plus (20, 20), so the pos
            // argument has no effect.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only output 0 exists. The input is read fresh on each request, so the result follows
            // what the upstream node returns at that moment.
            if (output != OUTPUT_CHARACTER_INDEX)
                throw new NotExistingOutputException(GetID, output);

            object inputObject = GetInputValue<object>(Inputs[INPUT_OBJECT_INDEX], canvas);
            // No check on the object's real type happens here. Any conversion, or any failure to
            // convert, is left to CastValue with the requested T.
            return CastValue<T>(inputObject);
        }
    }
}
