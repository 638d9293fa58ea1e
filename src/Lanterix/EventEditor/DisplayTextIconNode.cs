using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that shows an icon with a text: an amount of a resource or of an item gained or lost,
    /// or whether an item is damaged. It goes to the event view, or to the report when the event
    /// is in its report phase, and is recorded in the day's starlog.
    /// </summary>
    [Node(
        false,
        "Event Content/Display Text Icon Node",
        new[]{
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal)
        })]
    public class DisplayTextIconNode : EventNode
    {
        private const string ID = "EE_DisplayTextIconNode";

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_AMOUNT_NAME = "Amount";
        private const string INPUT_RESOURCE_NAME = "Resource";
        private const string INPUT_ITEM_NAME = "Item";
        private const string INPUT_DAMAGED_NAME = "Damaged";
        private const string OUTPUT_OUT_NAME = "Out";

        private const string NODE_NAME = "Display Text Icon";

        // Input indices follow the order of the inputs in Create, after the flow input at 0.
        private const int INPUT_AMOUNT_INDEX = 1;
        private const int INPUT_RESOURCE_INDEX = 2;
        private const int INPUT_ITEM_INDEX = 3;
        private const int INPUT_DAMAGED_INDEX = 4;
        private const int OUTPUT_OUT_INDEX = 0;

        // The sign shown before the amount.
        [SerializeField]
        private EventContentData.ETextIconContentType _type = EventContentData.ETextIconContentType.ADDITION;

        // Each field is used when its input is not connected.
        [SerializeField]
        private float _amount;

        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private IItem _item;

        [SerializeField]
        private bool _damaged;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            DisplayTextIconNode node = CreateInstance<DisplayTextIconNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 130);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_AMOUNT_NAME, "Float");
            node.CreateInput(INPUT_RESOURCE_NAME, "Resources");
            node.CreateInput(INPUT_ITEM_NAME, "Item");
            node.CreateInput(INPUT_DAMAGED_NAME, "Bool");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            DisplayTextIconNode node = (DisplayTextIconNode)Create(rect.position + new Vector2(20, 20));
            node._type = _type;
            node._amount = _amount;
            node._resource = _resource;
            node._item = _item;
            node._damaged = _damaged;

            return node;
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_AMOUNT_INDEX], ref _amount, canvas);
            GetInputValue(Inputs[INPUT_RESOURCE_INDEX], ref _resource, canvas);
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            GetInputValue(Inputs[INPUT_DAMAGED_INDEX], ref _damaged, canvas);

            // A resource shows its amount; an item shows its state when Damaged is connected, and
            // its amount otherwise.
            if (_resource != null)
            {
                LanterixEventManager.DisplayTextIconContent(canvas, _type, _amount, _resource);
            }
            else if (Inputs[INPUT_DAMAGED_INDEX].isConnected)
            {
                LanterixEventManager.DisplayTextIconContent(canvas, _damaged, _item);
            }
            else
            {
                LanterixEventManager.DisplayTextIconContent(canvas, _type, _amount, _item);
            }

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
