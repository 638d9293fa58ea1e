/*
 * Implements a character node with no inputs and one Bool output that reports whether any
 * character currently has the expedition status. The value is recomputed on each GetValue call
 * from the character manager's list, so the node stores nothing and Duplicate just creates a fresh
 * node.
 */
using System;
using UnityEngine;

using NodeEditorFramework;

using RG.Lanterix.Survival;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Is Someone On Expedition Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent), typeof (RG.Lanterix.EndGameEditor.EndGameCanvas), typeof (ConditionEvent)})]
    public class IsSomeoneOnExpedition : CharacterNode
    {
        const string OUTPUT_NAME = "Is On Expedition";
        const int OUTPUT_INDEX = 0;

        const string NODE_NAME = "Is Someone On Expedition";

        public const string ID = "EE_isSomeoneOnExpeditionNode";
        public override string GetID => ID;

        public IsSomeoneOnExpedition()
        {
        }

        public override Node Create (Vector2 pos)
        {
            IsSomeoneOnExpedition node = CreateInstance<IsSomeoneOnExpedition> ();

            node.rect = new Rect(pos.x, pos.y, 150, 50);
            node.name = NODE_NAME;
     
            node.CreateOutput (OUTPUT_NAME, "Bool");
            return node;
		}

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only output 0 exists, and asking for any other index throws instead of returning a
            // default.
            if (output != OUTPUT_INDEX)
            {
                throw new NodeEditor.NodeOutputNotFoundException(output, ID);
            }

            // The result is true when at least one character has the status and false otherwise;
            // for example, a count of 2 gives true and a count of 0 gives false. The status is
            // matched by its literal key string.
            bool isSomeoneOnExpedition = CharacterManager.Instance.GetCharacterList().GetCharactersWithStatus("status_onexpedition").Count >0;
            return CastValue<T>(isSomeoneOnExpedition);

        }
    }
}
