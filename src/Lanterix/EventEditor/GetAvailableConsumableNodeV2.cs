/*
 * Editor node that exposes two float readings of a consumable: the amount left after planned
 * consumption, and the planned consumption itself. Create adds one consumable input followed by
 * two outputs, and that creation order fixes output indices 0 and 1. GetValue first passes the
 * serialized field by ref to the input read, then switches on the requested output index.
 * Duplicate copies the stored consumable.
 */
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Registered under a non-Legacy menu path. The type array lists the same canvas types as the
    /// Legacy variant.
    /// </summary>
    [System.Serializable]
    [Node(false, "Supplies Nodes/Consumables/Get Available Consumable Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent), 
        typeof(SystemEvent), 
        typeof(NodeFunction), 
        typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]
    /// <summary>
    /// Node that gets the available amount and planned consumption of a consumable remedium.
    /// </summary>
    public class GetAvailableConsumableNodeV2 : ResourceNode
    {
        public const string ID = "EE_GetAvailableConsumableNodeV2";

        private const string AVAILABLE_OUTPUT_NAME = "Value";
        private const string PLANNED_CONSUMPTION_OUTPUT_NAME = "Planned consumption";
        private const string NODE_NAME = "Get Available Consumable";
        private const string INPUT_CONSUMABLE_NAME = "Consumable object";

        // The output indices mirror Create: Value is created first (0) and Planned consumption
        // second (1).
        private const int INPUT_CONSUMABLE_INDEX = 0;
        private const int OUTPUT_VALUE_INDEX = 0;
        private const int OUTPUT_PLANNED_INDEX = 1;

        public override string GetID
        {
            get { return ID; }
        }

        [SerializeField]
        private Survival.ConsumableRemedium _consumableRemedium;

        public override Node Create(Vector2 pos)
        {
            GetAvailableConsumableNodeV2 node =
                ScriptableObject.CreateInstance<GetAvailableConsumableNodeV2>();

            node.rect = new Rect(pos.x, pos.y, 200, 60);

            node.name = NODE_NAME;

            node.CreateInput(INPUT_CONSUMABLE_NAME,
                EventEditorData.CONSUMABLE_REMEDIUM);
            node.CreateOutput(AVAILABLE_OUTPUT_NAME,
                EventEditorData.FLOAT_VALUE_ID);
            node.CreateOutput(PLANNED_CONSUMPTION_OUTPUT_NAME,
                EventEditorData.FLOAT_VALUE_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset by (20, 20) from this node's rect and keeps the same stored
            // consumable.
            GetAvailableConsumableNodeV2 node = (GetAvailableConsumableNodeV2)Create(rect.position + new Vector2(20, 20));
            node._consumableRemedium = _consumableRemedium;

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

        // A connected consumable input overwrites the serialized consumable.
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_CONSUMABLE_INDEX], ref _consumableRemedium, canvas);

            // Both outputs read the same RuntimeData, so the two results always add up to Amount.
            // With Amount 10 and PlannedConsumption 3, output 0 gives 7 and output 1 gives 3.
            switch(output)
            {
                case OUTPUT_VALUE_INDEX:
                    return CastValue<T>(_consumableRemedium.RuntimeData.Amount - 
                        _consumableRemedium.RuntimeData.PlannedConsumption);
                case OUTPUT_PLANNED_INDEX:
                    return CastValue<T>(_consumableRemedium.RuntimeData.PlannedConsumption);
                // Any index other than 0 or 1 throws, and the exception identifies the node by its
                // ID.
                default:
                    throw new NodeEditor.NotExistingOutputException(GetID,
                        output);

            }
        }
    }
}
