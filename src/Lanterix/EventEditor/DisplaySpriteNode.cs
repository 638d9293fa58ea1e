using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that shows a picture in the event view, or in the report when the event is in its
    /// report phase, and records it in the day's starlog.
    /// </summary>
    [Node(
        false,
        "Event Content/Display Sprite Node",
        new[]{
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal)
        })]
    public class DisplaySpriteNode : EventNode
    {
        private const string ID = "EE_DisplaySpriteNode";

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_SPRITE_NAME = "Sprite";
        private const string OUTPUT_OUT_NAME = "Out";

        private const string NODE_NAME = "Display Sprite";

        // Index 0 is the flow input, so the sprite input is at 1.
        private const int INPUT_SPRITE_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        // Used when the Sprite input is not connected.
        [SerializeField]
        private Sprite _sprite;

        [SerializeField]
        private EventContentData.ESpriteAlign _spriteAlign = EventContentData.ESpriteAlign.CENTER;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            DisplaySpriteNode node = CreateInstance<DisplaySpriteNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 90);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_SPRITE_NAME, "Sprite");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            DisplaySpriteNode node = (DisplaySpriteNode)Create(rect.position + new Vector2(20, 20));
            node._sprite = _sprite;
            node._spriteAlign = _spriteAlign;

            return node;
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_SPRITE_INDEX], ref _sprite, canvas);

            LanterixEventManager.DisplaySprite(canvas, new EventContentData(EventContentData.EEventContentType.SPRITE, _sprite, _spriteAlign));

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
