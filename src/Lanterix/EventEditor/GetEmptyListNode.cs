/*
 * Supplies an empty list to a node graph. The node has no inputs and one list-typed output, and
 * each GetValue call builds a new List<object>. Create lays out the node and its port, and
 * Duplicate reuses Create.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Calculation/Get Empty List Node", new [] 
    {
        typeof(GoalEditor.Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
        typeof(SystemStatusEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class GetEmptyListNode : LanterixNode
    {
        public const string ID = "PE_GetEmptyListNode";
        public override string GetID { get { return ID; } }

        private const string NODE_NAME = "Get empty list";
        private const string OUTPUT_NAME = "List";
        private const int OUTPUT_INDEX = 0;

        public override Node Create(Vector2 pos)
        {
            GetEmptyListNode node = CreateInstance<GetEmptyListNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 100);
            node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored. The copy is a new node from Create, placed 20 units
            // right and down: a node at (100, 40) yields a copy at (120, 60), with its own
            // unconnected port.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI() { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Port 0 is the only output Create makes, so any other index is rejected.
            if (output != OUTPUT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            // A new list is built on every call rather than kept in a field, so nothing added to
            // one result carries into the next evaluation.
            return CastValue<T>(new List<object>());
        }
    }
}
