/*
 * Value node that answers whether a given event tag is in a given event tag list. It has no flow
 * ports; the tag comes in at input 0, the list at input 1, and a bool is produced at output 0.
 * Both inputs are read on every GetValue call, so the answer reflects any additions, removals or
 * clears made earlier in the same run.
 */
using NodeEditorFramework;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "Event Nodes/Event Tags/Is Event Tag On List Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal), typeof(ConditionEvent) })]
    public class IsEventTagOnListNode : EventNode
    {
        public const string ID = "EE_IsEventTagOnListNode";
        private const string NODE_NAME = "Is Event Tag On List";
        private const string EVENT_INPUT_NAME = "Event tag";
        private const string RESULT_OUTPUT_NAME = "Is On List";
        private const string EVENT_TAG_LIST_FIELD_NAME = "Event tag list";
        // Unlike the flow nodes, there is no flow input here, so the tag is input 0 and the list
        // is input 1.
        private const int RESULT_OUTPUT_INDEX = 0;
        private const int EVENT_TAG_LIST_INPUT_INDEX = 1;
        private const int EVENT_INPUT_INDEX = 0;

        [SerializeField]
        private EventTag _tag;
        [SerializeField]
        private EventTagList _tagList;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<IsEventTagOnListNode>();

            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 250, 100);

            node.CreateInput(EVENT_INPUT_NAME, "EventTagConection");
            node.CreateInput(EVENT_TAG_LIST_FIELD_NAME, "EventTagListConnection");

            // The bool output is the only output, so GetValue accepts only index 0.
            node.CreateOutput(RESULT_OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset by (20, 20); pos is ignored. The tag and list references are
            // shared with this node.
            var node = (IsEventTagOnListNode)Create(rect.position + new Vector2(20, 20));

            node._tag = _tag;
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
            // The output index is checked first, so a wrong index throws before any input is read.
            if (output != RESULT_OUTPUT_INDEX)
                throw new RG.Lanterix.NodeEditor.NodeOutputNotFoundException(output, ID);

            // Both inputs are read into the fields by reference on every call, replacing whatever
            // was stored before.
            this.GetInputValue(Inputs[EVENT_INPUT_INDEX], ref _tag, canvas);
            this.GetInputValue(Inputs[EVENT_TAG_LIST_INPUT_INDEX], ref _tagList, canvas);

            // The bool from IsTagOnList is converted to the requested type by CastValue.
            return this.CastValue<T>(_tagList.IsTagOnList(_tag));
        }
    }
}
