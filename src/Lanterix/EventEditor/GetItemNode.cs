/*
 * Emits a fixed item stored on the node through its only output. The node has no inputs. GetValue
 * returns the serialized item after checking the output index, and throws when none is stored.
 * Duplicate copies the stored reference, and ToString forwards to the item.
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
    [Node(false, "Type Nodes/Get Item Node",
        new Type[] {
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent), typeof(Goal) })]
    public class GetItemNode : ResourceNode
    {
        public const string ID = "EE_GetItemNode";
        public const string NODE_NAME = "Get Item";
        public const string OUTPUT_NAME = "Out";
        public const int OUTPUT_OUT_INDEX = 0;

        // Serialized item the node outputs; no socket feeds it, so it has to be set on the node
        // itself.
        [SerializeField] private IItem _item;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetItemNode node = CreateInstance<GetItemNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 90);
            node.name = NODE_NAME;

            // Typed "Item" so it can feed the Item inputs of nodes such as Get Item Level and Get
            // Item Name.
            node.CreateOutput(OUTPUT_NAME, "Item");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetItemNode node = (GetItemNode)Create(rect.position + new Vector2(20, 20));
            node._item = _item;

            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_OUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Raises a UnityException instead of handing null to downstream nodes.
            if (_item == null)
            {
                throw new UnityException("No item provided for Get Item Node!");
            }

            return CastValue<T>(_item);
        }

        public override string ToString()
        {
            return _item.ToString();
        }
    }
}
