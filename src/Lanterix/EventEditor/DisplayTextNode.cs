using I2.Loc;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that shows a text in the event view, or in the report when the event is in its report
    /// phase, and records it in the day's starlog.
    /// </summary>
    [Node(
        false,
        "Event Content/Display Text Node",
        new[]{
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal)
        })]
    public class DisplayTextNode : EventNode
    {
        private const string ID = "EE_DisplayTextNode";

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_TEXT_NAME = "Text";
        private const string OUTPUT_OUT_NAME = "Out";

        private const string NODE_NAME = "Display Text";

        // Index 0 is the flow input, so the text input is at 1.
        private const int INPUT_TEXT_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        // Used when the Text input is not connected.
        [SerializeField]
        private LocalizedString _text;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            DisplayTextNode node = CreateInstance<DisplayTextNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 70);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_TEXT_NAME, "LocalizedString");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            DisplayTextNode node = (DisplayTextNode)Create(rect.position + new Vector2(20, 20));
            node._text = _text;

            return node;
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_TEXT_INDEX], ref _text, canvas);

            LanterixEventManager.DisplayTextContent(canvas, new EventContentData(EventContentData.EEventContentType.TEXT, _text));

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
