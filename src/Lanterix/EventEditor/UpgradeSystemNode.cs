/*
 * Flow node that upgrades a ship system and continues the flow. Execute reads the system from its
 * input and upgrades it only when IsUpgradable is true. For the system whose Id is
 * system_expedition, it also records a stats entry with the current planet and available
 * destination count. That entry is written whether or not an upgrade happened, and then the node
 * connected to Out runs.
 */
using System;
using RG.Lanterix.Common;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [System.Serializable]
    [Node(false, "Ship System Nodes/Upgrade System Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent), 
        typeof(SystemEvent), 
        typeof(NodeFunction), 
        typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent)
    })]
    public class UpgradeSystemNode : ResourceNode
    {
        public const string ID = "EE_UpgradeSystemNode";

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_SYSTEM_NAME = "Ship System";
        private const string OUTPUT_OUT_NAME = "Out";

        // The indices follow Create: In is input 0, Ship System is input 1, and Out is output 0.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_SYSTEM_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";
        private const string NOT_SET_SYSTEM_MESSAGE = "Node has not set any ship system!";
       
        public override string GetID
        {
            get { return ID; }
        }

        [SerializeField]
        private Survival.ShipSystem _shipSystem;

        public override Node Create(Vector2 pos)
        {
            UpgradeSystemNode node = ScriptableObject.CreateInstance<UpgradeSystemNode>();

            node.rect = new Rect(pos.x, pos.y, 180, 130);

            node.name = "Upgrade System";

            // A multi input lets several flow paths meet at this node.
            node.CreateMutliInput(INPUT_IN_NAME,
                EventEditorData.ACTIONS_ID);
            node.CreateInput(INPUT_SYSTEM_NAME,
              EventEditorData.SHIP_SYSTEM_ID);
            node.CreateOutput(OUTPUT_OUT_NAME,
                EventEditorData.ACTIONS_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            UpgradeSystemNode node = (UpgradeSystemNode)Create(rect.position + new Vector2(20, 20));
            node._shipSystem = _shipSystem;

            return node;
        }

        protected override void NodeEnable() { }
        protected override void NodeGUI() { }
        protected override void OnNodeValidate() { }

        public override void Execute(NodeCanvas canvas)
        {
            this.GetInputValue(Inputs[INPUT_SYSTEM_INDEX],
                ref _shipSystem, canvas);

            // A system that cannot be upgraded is left unchanged, and the flow still continues.
            if (_shipSystem.IsUpgradable)
            {
                _shipSystem.Upgrade();
            }
            // This check is separate from the upgrade check, so the entry is also logged when no
            // upgrade happened. string.Equals compares ordinally, so the match is exact and
            // case-sensitive.
            if (_shipSystem.Id.Equals("system_expedition"))
            {
                AvailableDestinationsChangeStatsEntry stat = new AvailableDestinationsChangeStatsEntry();
                // These values are read after Upgrade runs, so any change it makes to the
                // destination count is what gets logged.
                stat.Planet = Survival.ExpeditionManager.Instance.GetPlanet();
                stat.AvailableDestinations = Survival.ExpeditionManager.Instance.AvailableDestinationsCount();
                StatsManager.Instance.AddAvailableDestinationsChangeStatsEntry(stat);
            }
             
            // Checked before Out is followed across its connection and the next node is executed.
            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<NodeEditor.LanterixNode>()
       .ExecuteWithErrorHandling(canvas);
        }
    }
}
