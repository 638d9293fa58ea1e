/*
 * Legacy editor node that reports how much of a consumable is left once its planned consumption is
 * taken off. Create builds one consumable input and one float output. Duplicate copies the stored
 * consumable. GetValue passes the serialized field by ref to the input read, then returns Amount
 * minus PlannedConsumption from its RuntimeData. Because the field is kept on the node, a value
 * that the read leaves in it persists into later evaluations.
 */
using UnityEngine;
using NodeEditorFramework;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// The menu path sits under Legacy, and the type array lists the canvas types this node is
    /// registered for.
    /// </summary>
    [System.Serializable]
    [Node(true, "Legacy/Supplies Nodes/Consumables/Get Available Consumable Node", new System.Type[]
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
    /// Node that gets the available amount of a consumable remedium.
    /// </summary>
    public class GetAvailableConsumableNode : ResourceNode
    {
        // Returned through GetID, and different from the V2 node's ID string.
        public const string ID = "EE_GetAvailableConsumableNode";

        private const string OUTPUT_NAME = "Value";
        private const string NODE_NAME = "Get Available Consumable";
        private const string INPUT_CONSUMABLE_NAME = "Consumable object";
        // The indices follow the creation order in Create. The single input and the single output
        // are both slot 0.
        private const int INPUT_CONSUMABLE_INDEX = 0;
        private const int OUTPUT_VALUE_INDEX = 0;

        public override string GetID
        {
            get { return ID; }
        }

        [SerializeField]
        private Survival.ConsumableRemedium _consumableRemedium;

        public override Node Create(Vector2 pos)
        {
            GetAvailableConsumableNode node =
                ScriptableObject.CreateInstance<GetAvailableConsumableNode>();

            node.rect = new Rect(pos.x, pos.y, 200, 60);

            node.name = NODE_NAME;

            node.CreateInput(INPUT_CONSUMABLE_NAME,
                EventEditorData.CONSUMABLE_REMEDIUM);
            node.CreateOutput(OUTPUT_NAME,
                EventEditorData.FLOAT_VALUE_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed at this node's own rect position plus (20, 20), and it carries
            // over the stored consumable.
            GetAvailableConsumableNode node = (GetAvailableConsumableNode)Create(rect.position + new Vector2(20, 20));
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

            // The input is read before this check, so even an invalid index pulls the connected
            // consumable. Any index other than 0 throws.
            if (output != OUTPUT_VALUE_INDEX)
            {
                throw new NodeEditor.NotExistingOutputException(GetID,
                    output);
            }
            // The result is not clamped. Amount 10 with PlannedConsumption 3 gives 7, and
            // PlannedConsumption 12 gives -2.
            return CastValue<T>(
                _consumableRemedium.RuntimeData.Amount - _consumableRemedium.RuntimeData.PlannedConsumption);
        }
    }
}
