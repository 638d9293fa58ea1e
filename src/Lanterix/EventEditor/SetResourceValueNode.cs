/*
 * Flow node that stores an integer value for a resource in the player's resources. It is entered
 * through the multi-connection In input. Execute takes the resource from input 1, whose connection
 * type is "Resources", and the value from input 2. It fetches the player's resources from the
 * ItemManager singleton, passes both to SetResource, then runs the base flow-output check and
 * executes the node connected to Out.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Resources/Set Resource Value Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
    })]
    public class SetResourceValueNode : ResourceNode
    {
        public const string ID = "EE_SetResourceValueNode";
        private const string INPUT_IN_NAME = "In";
        private const string INPUT_RESOURCE_NAME = "Resource";
        private const string INPUT_VALUE_NAME = "Value";
        private const string OUTPUT_OUT_NAME = "Out";
        private const string NODE_NAME = "Set Resource Value";

        // Indices mirror Create's order of inputs: In, Resource, Value.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_RESOURCE_INDEX = 1;
        private const int INPUT_VALUE_INDEX = 2;
        private const int OUTPUT_OUT_INDEX = 0;

        // Serialized resource and value, copied by Duplicate and handed by ref to GetInputValue.
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private int _value;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            SetResourceValueNode node = CreateInstance<SetResourceValueNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 130);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_RESOURCE_NAME, "Resources");
            node.CreateInput(INPUT_VALUE_NAME, "Int");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetResourceValueNode node = (SetResourceValueNode) Create(rect.position + new Vector2(20,20));
            node._value = _value;
            node._resource = _resource;

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {

        }

        protected override void OnNodeValidate()
        {

        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_RESOURCE_INDEX], ref _resource, canvas);
            GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _value, canvas);

            // The player's resources are fetched on every execution rather than cached, so the
            // node acts on whatever ItemManager holds at that moment.
            PlayerResources playerResources = ItemManager.Instance.GetPlayerResources();
            playerResources.SetResource(_resource, _value);

            // The base flow-output check runs after the resource is written and before flow moves
            // on.
            CheckAreAllFlowOutputsConnected();

            // Continues into the node across the Out connection.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
