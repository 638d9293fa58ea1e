/*
 * Value-source node that provides a serialized event tag list to other nodes. It has no flow ports
 * and only one output, typed for tag list connections. Connected nodes pull the list through
 * GetValue; the stored reference is handed out as it is, so every reader works on the same list
 * object.
 */
using NodeEditorFramework;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "Type Nodes/Event Tag List Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal) })]
    public class EventTagListNode : EventNode
    {
        public const string ID = "EE_EventTagListNode";
        private const string NODE_NAME = "Event Tag List";
        private const string EVENT_OUTPUT_NAME = "Event tag List";
        // The only valid output index, because Create adds exactly one output.
        private const int EVENT_OUTPUT_INDEX = 0;

        [SerializeField]
        private EventTagList _tagList;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<EventTagListNode>();

            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 250, 100);

            node.CreateOutput(EVENT_OUTPUT_NAME, "EventTagListConnection");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            var node = (EventTagListNode)Create(rect.position + new Vector2(20, 20));

            // The copy points at the same list object rather than a new one.
            node._tagList = _tagList;

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void OnNodeValidate()
        {

        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas) 
        {
            // Any index other than 0 throws NodeOutputNotFoundException, with the index and this
            // node's ID.
            if (output != EVENT_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, ID);

            // CastValue converts the stored list to the type the caller asked for.
            return this.CastValue<T>(_tagList);
        }
    }
}
