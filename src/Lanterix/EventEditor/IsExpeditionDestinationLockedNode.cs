/*
 * Reports whether an expedition destination is locked, as a Bool output that other nodes pull.
 * Each time GetValue is asked for output 0, it reads the destination from the Destination input
 * into _destination and then asks ExpeditionManager.Instance about it. The answer therefore
 * follows the manager's state at the moment of the call instead of a stored result. The node has
 * no flow ports, so it only takes part when another node reads its value.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    /// <summary>
    /// Offered under the Expedition Nodes menu path, and only on the canvas types listed here.
    /// </summary>
    [Node (false, "Expedition Nodes/Is Expedition Destination Locked Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction), 
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(ConditionEvent)
        })]
    public class IsExpeditionDestinationLockedNode : ExpeditionNode
        {
        public const string ID = "EE_IsExpeditionDestinationLockedNode";
        public override string GetID { get { return ID; } }
        private const string OUTPUT_LOCKED_NAME = "Is Locked";
        private const string INPUT_DESTINATION_NAME = "Destination";
        private const int OUTPUT_LOCKED_INDEX = 0;
        private const int INPUT_DESTINATION_INDEX = 0;

        // Serialized with the node and passed by ref to GetInputValue on every read; Duplicate
        // copies it to the new node.
        [SerializeField] private ExpeditionDestination _destination;

        private const string NODE_NAME = "Is Expedition Destination Locked";

        public override Node Create(Vector2 pos)
            {
            IsExpeditionDestinationLockedNode node = CreateInstance<IsExpeditionDestinationLockedNode>();
            node.rect = new Rect(pos.x, pos.y, 220, 50);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            node.CreateOutput(OUTPUT_LOCKED_NAME, "Bool");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create, 20 units right and down of this node, so it gets fresh
            // ports; pos is not used.
            var node = (IsExpeditionDestinationLockedNode) Create(rect.position + new Vector2(20, 20));
            // Unlike the ports, the stored destination is carried over to the copy.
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

        public override T GetValue<T>(int output, NodeCanvas canvas)
            {
            switch (output)
                {
                case OUTPUT_LOCKED_INDEX:
                    // The input is read before the query, so the lookup uses whatever destination
                    // is connected at the time of this call.
                    GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
                    return CastValue<T>(ExpeditionManager.Instance.IsExpeditionDestinationLocked(_destination));

                default:
                    // Any index other than 0 throws, since the Bool output is the only one.
                    throw new NotExistingOutputException(GetID, output);
                }
            }
        }
    }
