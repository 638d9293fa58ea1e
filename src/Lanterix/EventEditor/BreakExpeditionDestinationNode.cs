/*
 * A data node with no flow ports: it takes one ExpeditionDestination and exposes nine of its
 * properties as separate outputs. Other nodes pull the outputs through GetValue. Each pull
 * re-reads the Destination input, then picks the property by output index. The index constants
 * follow the order of the CreateOutput calls in Create, so the two must change together. Item and
 * resource lists are handed out as new List instances, while threats, the event and the sprite are
 * passed as the destination returns them.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Break Destination Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent))]
    public class BreakExpeditionDestinationNode : ExpeditionNode
    {
        public const string ID = "EE_BreakExpeditionDestinationNode";
        public const string NODE_NAME = "Break Destination";

        public const string INPUT_DESTINATION_NAME = "Destination";
        public const string OUTPUT_NAME_NAME = "Name";
        public const string OUTPUT_DESCRIPTION_NAME = "Description";
        public const string OUTPUT_REQUIRED_LEVEL_NAME = "Required System Level";
        public const string OUTPUT_ENABLED_NAME = "Enabled";
        public const string OUTPUT_EXPEDITION_EVENT_NAME = "Expedition Event";
        public const string OUTPUT_CHANCE_ITEMS_NAME = "Chance For Items";
        public const string OUTPUT_CHANCE_RESOURCES_NAME = "Chance For Resources";
        public const string OUTPUT_THREATS_NAME = "Threats";
        public const string OUTPUT_ICON_NAME = "Icon";

        /// <summary>
        /// This is the only input, so it is index 0 in Inputs.
        /// </summary>
        public const int INPUT_DESTINATION_INDEX = 0;
        /// <summary>
        /// The output indices 0 to 8 match the order of the CreateOutput calls in Create; the port
        /// type strings there must fit what CastValue is asked to produce for each case.
        /// </summary>
        public const int OUTPUT_NAME_INDEX = 0;
        public const int OUTPUT_DESCRIPTION_INDEX = 1;
        public const int OUTPUT_REQUIRED_LEVEL_INDEX = 2;
        public const int OUTPUT_ENABLED_INDEX = 3;
        public const int OUTPUT_EXPEDITION_EVENT_INDEX = 4;
        public const int OUTPUT_CHANCE_ITEMS_INDEX = 5;
        public const int OUTPUT_CHANCE_RESOURCES_INDEX = 6;
        public const int OUTPUT_THREATS_INDEX = 7;
        public const int OUTPUT_ICON_INDEX = 8;

        [SerializeField] private ExpeditionDestination _destination;

        public BreakExpeditionDestinationNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            BreakExpeditionDestinationNode node = CreateInstance<BreakExpeditionDestinationNode>();

            // The node is 90 high, taller than the single-output nodes, but the size is given once
            // here and does not grow with the number of outputs.
            node.rect = new Rect(pos.x, pos.y, 180, 90);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");

            node.CreateOutput(OUTPUT_NAME_NAME, "LocalizedString");
            node.CreateOutput(OUTPUT_DESCRIPTION_NAME, "LocalizedString");
            node.CreateOutput(OUTPUT_REQUIRED_LEVEL_NAME, "Int");
            node.CreateOutput(OUTPUT_ENABLED_NAME, "Bool");
            node.CreateOutput(OUTPUT_EXPEDITION_EVENT_NAME, "LanterixEvent");
            node.CreateOutput(OUTPUT_CHANCE_ITEMS_NAME, "ItemList");
            node.CreateOutput(OUTPUT_CHANCE_RESOURCES_NAME, "ResourcesList");
            node.CreateOutput(OUTPUT_THREATS_NAME, "ExpeditionThreatList");
            node.CreateOutput(OUTPUT_ICON_NAME, "Sprite");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            BreakExpeditionDestinationNode node = (BreakExpeditionDestinationNode)Create(rect.position + new Vector2(20, 20));

            node._destination = _destination;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        /// <summary>
        /// A connected Destination input overwrites the serialized _destination. An unknown index
        /// throws NotExistingOutputException.
        /// </summary>
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The input is read on every request, so pulling several outputs in one evaluation
            // reads the destination once per output.
            GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);

            switch (output)
            {
                case OUTPUT_NAME_INDEX:
                    // The cases below are chosen by output index. For example, output 2 yields
                    // RequiredSystemLevel as an Int port value.
                    return CastValue<T>(_destination.Name);
                case OUTPUT_DESCRIPTION_INDEX:
                    return CastValue<T>(_destination.Description);
                case OUTPUT_REQUIRED_LEVEL_INDEX:
                    return CastValue<T>(_destination.RequiredSystemLevel);
                case OUTPUT_ENABLED_INDEX:
                    return CastValue<T>(_destination.Enabled);
                case OUTPUT_EXPEDITION_EVENT_INDEX:
                    return CastValue<T>(_destination.Event);
                case OUTPUT_CHANCE_ITEMS_INDEX:
                    // This wraps DynamicData.Items in a new list, so a consumer that adds or
                    // removes entries does not change the destination's own collection. The items
                    // themselves are shared.
                    return CastValue<T>(new List<IItem>(_destination.DynamicData.Items));
                case OUTPUT_CHANCE_RESOURCES_INDEX:
                    // ResourcesToFind is copied into a new list in the same way as the items.
                    return CastValue<T>(new List<Resource>(_destination.ResourcesToFind));
                case OUTPUT_THREATS_INDEX:
                    // Threats is returned without the new-list wrapping used for items and
                    // resources.
                    return CastValue<T>(_destination.Threats);
                case OUTPUT_ICON_INDEX:
                    return CastValue<T>(_destination.DestinationSprite);
            }

            // This is reached only for an index outside 0 to 8, because every valid index returns
            // from the switch.
            throw new NotExistingOutputException(GetID, output);
        }
    }
}
