/*
 * Graph node that adds one event tag to an event tag list as a flow step. Create makes one flow
 * multi-input, then a tag list input, then a single tag input, plus one flow output. The index
 * constants depend on that creation order. When Execute runs, it reads the tag and the list from
 * their inputs, adds the tag, and then passes control on through the flow output.
 */
using NodeEditorFramework;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "Event Nodes/Event Tags/Add Event Tag Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal) })]
    public class AddEventTagNode : EventNode
    {
        public const string ID = "EE_AddEventTagNode";
        private const string NODE_NAME = "Add event tag";
        private const string FLOW_INPUT_NAME = "In";
        private const string FLOW_OUTPUT_NAME = "Out";
        private const string EVENT_TAG_FIELD_NAME = "Event tag";
        private const string EVENT_TAG_LIST_FIELD_NAME = "Event tag list";
        // These indices mirror the order of the calls in Create: flow is input 0, the list is
        // input 1 and the tag is input 2. The output index counts only outputs, so the single flow
        // output is 0.
        private const int FLOW_INPUT_INDEX = 0;
        private const int EVENT_TAG_LIST_INPUT_INDEX = 1;
        private const int EVENT_TAG_INPUT_INDEX = 2;
        private const int FLOW_OUTPUT_INDEX = 0;

        [SerializeField]
        private EventTag _tag;
        [SerializeField]
        private EventTagList _tagList;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<AddEventTagNode>();

            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 250, 100);
            
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(EVENT_TAG_LIST_FIELD_NAME, "EventTagListConnection");
            // The connection type name here is spelled the same way as in EventTagNode's output,
            // so the two ports can be connected.
            node.CreateInput(EVENT_TAG_FIELD_NAME, "EventTagConection");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed at an offset of (20, 20) from this node; the pos argument is
            // ignored.
            var node = (AddEventTagNode)Create(rect.position + new Vector2(20, 20));
            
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

        public override void Execute(NodeCanvas canvas)
        {
            // Both values are read by reference into the serialized fields before the add, so each
            // run uses whatever is currently connected to the inputs.
            this.GetInputValue(Inputs[EVENT_TAG_INPUT_INDEX], ref _tag, canvas);
            this.GetInputValue(Inputs[EVENT_TAG_LIST_INPUT_INDEX], ref _tagList, canvas);

            // The new tag is added to the same list object that other tag nodes reach through
            // their list inputs.
            _tagList.AddTag(_tag);

            // Control continues to the node on output 0 only after the tag has been added.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
