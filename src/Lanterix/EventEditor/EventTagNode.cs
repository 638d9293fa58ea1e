/*
 * Value-source node that provides one serialized event tag to connected nodes. It has no flow
 * ports and a single output typed for tag connections. Readers get the value through GetValue.
 * This node is also allowed in ConditionEvent graphs, so it can feed IsEventTagOnListNode there.
 */
using NodeEditorFramework;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "Type Nodes/Event Tag Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal), typeof(ConditionEvent) })]
    public class EventTagNode : EventNode
    {
        public const string ID = "EE_EventTagNode";
        private const string NODE_NAME = "Event Tag";
        private const string EVENT_OUTPUT_NAME = "Event tag";
        // Zero is the only output index that GetValue accepts, matching the single output created
        // in Create.
        private const int EVENT_OUTPUT_INDEX = 0;
        
        [SerializeField]
        private EventTag _tag;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<EventTagNode>();

            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 250, 100);

            // The connection type name must match, letter for letter, the tag inputs on the add,
            // remove and check nodes.
            node.CreateOutput(EVENT_OUTPUT_NAME, "EventTagConection");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset by (20, 20) from this node; pos is ignored.
            var node = (EventTagNode)Create(rect.position + new Vector2(20, 20));

            node._tag = _tag;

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
            // Any other output index throws NodeOutputNotFoundException, carrying the requested
            // index and this node's ID.
            if (output != EVENT_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, ID);

            // Returns the stored tag, converted to T by CastValue.
            return this.CastValue<T>(_tag);
        }
    }
}
