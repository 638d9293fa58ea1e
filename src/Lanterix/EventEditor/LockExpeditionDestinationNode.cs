/*
 * Locks an expedition destination when flow reaches the node and records the result in the stats.
 * Execute reads the destination from its input, tells ExpeditionManager.Instance to lock it, and
 * adds a stats entry with the current planet and the manager's available-destination count. It
 * then checks the flow outputs and runs the node wired to Out. The order matters: the stats entry
 * is built after the lock, and the next node runs only once both are done.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Lock Expedition Destination Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class LockExpeditionDestinationNode : ExpeditionNode
        {
        public const string ID = "EE_LockExpeditionDestinationNode";
        public override string GetID { get { return ID; } }
        private const string INPUT_DESTINATION_NAME = "Destination";
        private const string INPUT_IN_NAME = "In";
        private const string OUTPUT_OUT_NAME = "Out";
        // Create adds the flow input first and the destination second, so In is index 0 and
        // Destination is index 1; reordering those calls means swapping these values.
        private const int INPUT_DESTINATION_INDEX = 1;
        private const int INPUT_IN_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;

        // Serialized with the node and passed by ref to GetInputValue on each Execute; Duplicate
        // copies it to the new node.
        [SerializeField] private ExpeditionDestination _destination;

        private const string NODE_NAME = "Lock Expedition Destination";

        public override Node Create(Vector2 pos)
            {
            LockExpeditionDestinationNode node = CreateInstance<LockExpeditionDestinationNode>();
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create 20 units right and down of this node, so it gets fresh
            // ports; only the destination is carried over.
            var node = (LockExpeditionDestinationNode) Create(rect.position + new Vector2(20, 20));
            node._destination = _destination;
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
            // The destination is read fresh on each run before anything is changed.
            GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
            ExpeditionManager.Instance.LockExpeditionDestination(_destination);

            // The count is taken after the lock call, so the entry records the manager's state as
            // it stands with this destination locked.
            AvailableDestinationsChangeStatsEntry entry = new AvailableDestinationsChangeStatsEntry();
            entry.Planet = ExpeditionManager.Instance.GetPlanet();
            entry.AvailableDestinations = ExpeditionManager.Instance.AvailableDestinationsCount();
            StatsManager.Instance.AddAvailableDestinationsChangeStatsEntry(entry);

            // The flow-output check runs only after the lock and the stats entry are done.
            CheckAreAllFlowOutputsConnected();
            // Control then passes to the node across the Out port.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
        }
    }
