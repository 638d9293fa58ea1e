/*
 * Flow node that adds a tooltip tag to, or removes it from, the set of filtered tags held by
 * TooltipTagManager, then continues execution. Execute reads the tag and a boolean from its
 * inputs; true adds the tag and false removes it. Each change happens only when the manager's
 * TagData tests true and the tag's current membership in CurrentFilteredTags calls for it, so
 * repeated runs with the same inputs leave the set unchanged.
 */
namespace RG.Lanterix.EventEditor
{
    using System;
    using RG.Lanterix.Common;
    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.NodeEditor;
    using RG.Lanterix.Survival;

    using UnityEngine;

    [Node(false, "Utility Nodes/Filter TooltipTag Node",
        new Type[]
        {
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
        })]
    public class FilterTooltipTagNode : EventNode
    {
        public const string ID = "EE_filterTooltipTagNode";

        private const int FLOW_INPUT_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;
        // Inputs are created in the order flow, tag, flag, which gives indexes 0, 1 and 2.
        private const int TOOLTIP_TERM_INPUT_INDEX = 1;
        private const int VALUE_INPUT_INDEX = 2;
        
        private const string NODE_NAME = "Filter tooltip tag";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string TOOLTIP_TERM_INPUT_NAME = "Tooltip tag";
        private const string VALUE_INPUT_NAME = "Filter out tooltips with tag";

        // True means the tag should be filtered out and false that it should not, matching the
        // input name "Filter out tooltips with tag".
        [SerializeField]
        private bool _valueToSet;

        [SerializeField]
        private TooltipTag _tooltipTag;
        
        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            FilterTooltipTagNode node = CreateInstance<FilterTooltipTagNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 40);
            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(TOOLTIP_TERM_INPUT_NAME, "TooltipTag");
            node.CreateInput(VALUE_INPUT_NAME, "Bool");
            node.CreateOutput(OUTPUT_NAME, "Flow");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterTooltipTagNode node = (FilterTooltipTagNode)Create(this.rect.position + new Vector2(20, 20));
            node._valueToSet = this._valueToSet;
            node._tooltipTag = this._tooltipTag;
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
            GetInputValue<TooltipTag>(Inputs[TOOLTIP_TERM_INPUT_INDEX], ref _tooltipTag, canvas);
            GetInputValue(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);

            if (_valueToSet)
            {
                // The Contains check keeps the tag from being added twice; when TagData tests
                // false, nothing is changed.
                if (TooltipTagManager.Instance.TagData && !TooltipTagManager.Instance.TagData.CurrentFilteredTags.Contains(_tooltipTag))
                {
                    TooltipTagManager.Instance.TagData.AddTag(_tooltipTag);
                }
            }

            else
            {
                // Removal is attempted only for a tag that is in the list, so running with false
                // on an unfiltered tag does nothing.
                if (TooltipTagManager.Instance.TagData && TooltipTagManager.Instance.TagData.CurrentFilteredTags.Contains(_tooltipTag))
                {
                    TooltipTagManager.Instance.TagData.RemoveTag(_tooltipTag);
                }
            }

            // The flow check and the next node run in every case, whether or not the tag set
            // changed.
            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
