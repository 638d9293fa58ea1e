/*
 * Looks up how much of a given resource the player holds. GetValue accepts only output 0 and
 * refreshes the stored Resource from its input. It then fetches the player's resources from the
 * item manager and returns GetResourceValue for that resource as the Int output. Duplicate copies
 * the stored Resource.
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
    [Node(false, "Supplies Nodes/Resources/Get Resource Value Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(EndGameCanvas), typeof(Goal), typeof(ConditionEvent)
        })]
    public class GetResourceValueNode : ResourceNode
    {
        public const string ID = "EE_GetResourceValueNode";

        private const string INPUT_RESOURCE_NAME = "Resource";
        private const string OUTPUT_VALUE_NAME = "Value";
        private const string NODE_NAME = "Get Resource Value";

        private const int OUTPUT_VALUE_INDEX = 0;
        private const int INPUT_RESOURCE_INDEX = 0;

        // Holds the last resource read from the input; the lookup below uses this field.
        [SerializeField] private Resource _resource;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetResourceValueNode node = CreateInstance<GetResourceValueNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 40);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_RESOURCE_NAME, "Resources");
            node.CreateOutput(OUTPUT_VALUE_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetResourceValueNode node = (GetResourceValueNode)Create(rect.position + new Vector2(20, 20));
            node._resource = _resource;
            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        protected override void OnNodeValidate()
        { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_VALUE_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Read by ref before the lookup, so a connected Get Resource node's value replaces the
            // stored one.
            GetInputValue<Resource>(Inputs[INPUT_RESOURCE_INDEX], ref _resource, canvas);

            // The player's resources are fetched on every evaluation, so the result follows
            // current holdings rather than a stored count.
            PlayerResources playerResources = ItemManager.Instance.GetPlayerResources();
            return CastValue<T>(playerResources.GetResourceValue(_resource));
        }
    }
}
