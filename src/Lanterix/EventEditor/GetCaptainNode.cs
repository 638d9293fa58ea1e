/*
 * Exposes the current captain as a node output for event graphs. Create builds a fixed-size node
 * with one "Character" output, and Duplicate builds a fresh one because the node holds no state of
 * its own. GetValue asks the character manager's list for the captain each time it is evaluated,
 * so the result follows whoever is captain at that moment rather than when the node was placed.
 */
using System;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get Captain Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(RG.Lanterix.GoalEditor.Goal),
        typeof(SystemStatusEvent)
    })]

    public class GetCaptainNode : CharacterNode
    {
        // Label of the only output, which Create adds first so it sits at OUTPUT_GETCAPTAIN_INDEX
        // 0.
        private const string CURRENT_CAPTAIN_NAME = "Captain";
        private const int OUTPUT_GETCAPTAIN_INDEX = 0;
        public const string ID = "EE_getCaptainNode";

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            GetCaptainNode node = CreateInstance<GetCaptainNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 50);
            node.name = "Get Captain";
            node.CreateOutput(CURRENT_CAPTAIN_NAME, "Character");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored; the copy is placed 20 units right and down from this
            // node.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI()
        { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_GETCAPTAIN_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Nothing is cached on the node, so two evaluations can return different captains.
            Character currentCaptain = CharacterManager.Instance.GetCharacterList().GetCaptain();

            return CastValue<T>(currentCaptain);
        }
    }
}
