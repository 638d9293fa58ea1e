/*
 * Supplies a fixed Resource value stored on the node through its single output. It has no inputs.
 * GetValue checks the output index and returns the serialized value, and Duplicate copies that
 * value to the new node. Unlike the item nodes, it derives from CalculationNode and reports a bad
 * index with NodeOutputNotFoundException.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Resources/Get Resource Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(Goal), typeof(SystemEvent),
            typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(EndGameCanvas), typeof(ConditionEvent)
        })]
    public class GetResourceNode : CalculationNode
    {
        public const string ID = "EE_GetResourceNode";

        // Stores the resource value.
        [SerializeField] private Resource _value;

        private const string NODE_NAME = "Get Resource Node";
        private const string OUTPUT_NAME = "Resource";
        private const int OUTPUT_INDEX = 0;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetResourceNode node = CreateInstance<GetResourceNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 100);
            node.name = NODE_NAME;

            // Outputs. 
            node.CreateOutput(OUTPUT_NAME, "Resources");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetResourceNode node = (GetResourceNode)Create(rect.position + new Vector2(20, 20));
            node._value = _value;
            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_INDEX)
            {
                // This exception takes the index first and the ID second, the reverse of the
                // NotExistingOutputException calls in the other nodes.
                throw new NodeOutputNotFoundException(output, ID);
            }

            return CastValue<T>(_value);
        }
    }
}
