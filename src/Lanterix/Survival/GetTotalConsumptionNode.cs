/*
 * Editor node that derives rationing totals for a consumable from recorded stats. GetValue reads
 * the consumable input and counts each RationingStatsEntry whose ItemId matches the consumable's
 * BaseStaticData.ItemId. It then returns either that count or the count times
 * StaticData.ConsumeRatio. The scan runs on every evaluation for either output, and StatsManager's
 * entry list is only read, never changed.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using UnityEngine;
using RG.Lanterix.Common;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    [Node(false, "Supplies Nodes/Consumables/Get Total Consumption Node", new System.Type[]
    {
        typeof(EventEditor.SurvivalEvent),
        typeof(EventEditor.ReportEvent), 
        typeof(EventEditor.SystemEvent), 
        typeof(EventEditor.NodeFunction), 
        typeof(SystemStatusEvent), 
        typeof(EventEditor.ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(EventEditor.ConditionEvent)
    })]
    public class GetTotalConsumptionNode : EventEditor.ResourceNode
    {
        public const string ID = "EE_GetTotalConsumptionNode";

        // Serialized fallback consumable. GetValue passes it by ref to the input read.
        [SerializeField]
        private ConsumableRemedium _consumableRemedium;

        public override string GetID
        {
            get { return ID; }
        }

        private const string NODE_NAME = "Get Total Consumption";

        private const string CONSUMABLE_INPUT_NAME = "Consumable";
        private const string CONSUMED_OUTPUT_NAME = "Total Consumed";
        private const string RATIONED_OUTPUT_NAME = "Total Rationioned";

        private const int CONSUMABLE_INPUT_INDEX = 0;

        // The output indices follow Create: the rationed count is created first (0) and the
        // consumed amount second (1).
        private const int RATIONED_OUTPUT_INDEX = 0;
        private const int CONSUMED_OUTPUT_INDEX = 1;

        public override Node Create(Vector2 pos)
        {
            GetTotalConsumptionNode node = ScriptableObject.CreateInstance<GetTotalConsumptionNode>();
            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 200, 60);

            // These type strings are raw literals. The rationed output is typed Int and the
            // consumed output Float, matching the integer count and the scaled value.
            node.CreateInput(CONSUMABLE_INPUT_NAME, "ConsumableRemedium");

            node.CreateOutput(RATIONED_OUTPUT_NAME, "Int");
            node.CreateOutput(CONSUMED_OUTPUT_NAME, "Float");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetTotalConsumptionNode node = (GetTotalConsumptionNode)Create(rect.position + new Vector2(20, 20));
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

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            GetInputValue(Inputs[CONSUMABLE_INPUT_INDEX], ref _consumableRemedium, canvas);

            // Each matching entry adds exactly 1, and an empty list gives 0 on both outputs.
            List<RationingStatsEntry> rationingStats = StatsManager.Instance.RationingStatsEntries;
            int numberRationed = 0;
            for (int i = 0; i < rationingStats.Count; i++)
            {
                // BaseStaticData supplies the ItemId used for matching, while StaticData supplies
                // the ratio used below.
                if (rationingStats[i].ItemId.Equals(_consumableRemedium.BaseStaticData.ItemId))
                {
                    numberRationed += 1;
                }
            }

            switch(output)
            {
                case RATIONED_OUTPUT_INDEX:
                    return CastValue<T>(numberRationed);
                case CONSUMED_OUTPUT_INDEX:
                    // For example, 4 matching entries with a ConsumeRatio of 0.5 give 2.
                    return CastValue<T>(numberRationed * _consumableRemedium.StaticData.ConsumeRatio);
                default:
                    throw new NodeEditor.NotExistingOutputException(GetID, output);
            }
        }
    }
}
