/*
 * Graph node that adds a configured set of event tags to an event tag list as a flow step. Create
 * builds the ports in a fixed order (flow in, tag list in, flow out), and the index constants
 * depend on that order. Execute takes the list from its input, adds each stored tag in turn, and
 * then hands control to the node on the flow output.
 */
using NodeEditorFramework;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "Event Nodes/Event Tags/Add Event Tag List Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal) })]
    public class AddEventTagListNode : EventNode
    {
        public const string ID = "EE_AddEventTagListNode";
        private const string NODE_NAME = "Add Event Tag List";
        private const string FLOW_INPUT_NAME = "In";
        private const string FLOW_OUTPUT_NAME = "Out";
        private const string EVENT_TAG_LIST_FIELD_NAME = "Event tag list";
        // Input indices follow the order of the calls in Create: the flow multi-input is input 0
        // and the tag list input is 1. Outputs are counted separately, so the single flow output
        // is output 0.
        private const int FLOW_INPUT_INDEX = 0;
        private const int EVENT_TAG_LIST_INPUT_INDEX = 1;
        private const int FLOW_OUTPUT_INDEX = 0;

        [SerializeField]
        private EventTagList _tagList;
        // Tags added on every Execute, in list order. If this list is empty, the tag list is left
        // unchanged but flow still continues.
        [SerializeField]
        private List<EventTag> _tags = new List<EventTag>();

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<AddEventTagListNode>();

            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 350, 100);

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(EVENT_TAG_LIST_FIELD_NAME, "EventTagListConnection");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed 20 units right of and below this node's own position; the pos
            // argument is not used.
            var node = (AddEventTagListNode)Create(rect.position + new Vector2(20, 20));

            node._tagList = _tagList;
            // A new list is built so the copy's tag list can change without affecting this one.
            // The EventTag elements themselves are shared between the two lists.
            node._tags = new List<EventTag>(_tags);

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

        public override void Execute(NodeCanvas canvas)
        {
            // The list read through input 1 is written into _tagList by reference before any tags
            // are added.
            this.GetInputValue(Inputs[EVENT_TAG_LIST_INPUT_INDEX], ref _tagList, canvas);

            for(int i = 0; i < _tags.Count; i++)
			{
                _tagList.AddTag(_tags[i]);
			}

            // Flow moves on to whatever node is connected to output 0, and only after every tag
            // has been added.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
		}
	}
}
