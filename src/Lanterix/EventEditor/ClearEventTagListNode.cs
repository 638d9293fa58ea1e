/*
 * Graph node that empties an event tag list as a flow step. Create makes a flow input, a tag list
 * input and a flow output, in that order. Execute fetches the list from its input, clears it, and
 * then continues the flow through the output.
 */
using NodeEditorFramework;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "Event Nodes/Event Tags/Clear Event Tag List Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal) })]
    public class ClearEventTagListNode : EventNode
    {
        public const string ID = "EE_ClearEventTagListNode";
        private const string NODE_NAME = "Clear Event Tag List";
        private const string INPUT_NAME = "In";
        private const string OUTPUT_NAME = "Out";
        private const string EVENT_TAG_LIST_FIELD_NAME = "Event tag list";
        // The input indices follow the creation order in Create: the flow multi-input is input 0
        // and the list is input 1. The flow output is counted on the separate output list, so it
        // is 0.
        private const int INPUT_INDEX = 0;
        private const int OUTPUT_INDEX = 0;
        private const int EVENT_TAG_LIST_INPUT_INDEX = 1;

        [SerializeField]
        private EventTagList _tagList;
        
        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<ClearEventTagListNode>();

            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 200, 100);

            node.CreateMutliInput(INPUT_NAME, "Flow");
            node.CreateInput(EVENT_TAG_LIST_FIELD_NAME, "EventTagListConnection");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset by (20, 20) from this node's position; pos is ignored.
            var node = (ClearEventTagListNode)Create(rect.position + new Vector2(20, 20));

            // Only the reference is copied, so both nodes point at the same EventTagList.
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

        public override void Execute(NodeCanvas canvas)
        {
            // The connected list is written into _tagList by reference. Clearing it affects every
            // node that reads this same list.
            this.GetInputValue(Inputs[EVENT_TAG_LIST_INPUT_INDEX], ref _tagList, canvas);

            // Whatever the list held before, all of it is removed at this point.
            _tagList.ClearTagList();

            // Flow passes to the node on output 0 after the list has been cleared.
            Outputs[OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
