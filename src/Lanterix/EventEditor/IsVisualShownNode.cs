/*
 * Data-only node that answers whether a VisualsData is currently displaying something, or
 * displaying one particular VisualId. GetValue pulls both inputs, then checks
 * RuntimeData.VisualToDisplay, which ShowVisualNode sets and HideVisualNode clears. The result
 * goes out as a Bool on output 0. There is no flow port, so the check runs whenever a downstream
 * node asks for it.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that checks is visual shown.
    /// </summary>
    [Node(false, "Utility Nodes/Is Visual Shown Node", new[]
    {
      typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),  typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(GoalEditor.Goal), typeof(ConditionEvent)
    })]
    public class IsVisualShownNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_isVisualShownNode";
        public override string GetID { get { return ID; } }

        #endregion
        #region Serialized private fields

        // The VisualsData whose runtime state is inspected. It must be non-null by the time
        // GetValue compares, or the read throws NullReferenceException.
        [SerializeField] 
        private VisualsData _visualsData = null;
        // Optional. When null, the node reports whether anything at all is shown.
        [SerializeField] 
        private VisualId _visualId = null;

        #endregion
        
        #region Private fields
        
        private const string NODE_NAME = "Is visual shown";

        private const string VISUALDATA_INPUT_NAME = "Visual Data";
        private const string VISUALID_INPUT_NAME = "Visual Id";
        private const string IS_SHOWN_OUTPUT_NAME = "Is Shown";

        #endregion

        #region Private const fields

        private const int VISUALDATA_INPUT_INDEX = 0;

        private const int VISUAL_ID_INPUT_INDEX = 1;
        private const int IS_SHOWN_OUTPUT_INDEX = 0;

        #endregion

        public override Node Create(Vector2 pos)
        {
            IsVisualShownNode node = CreateInstance<IsVisualShownNode>();

            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_250, Constants.NODE_SIZE_40);
            node.name = NODE_NAME;
            // With no flow port, the VisualsData input is index 0 and the VisualId input is index
            // 1.
            node.CreateInput(VISUALDATA_INPUT_NAME, "VisualsData");
            node.CreateInput(VISUALID_INPUT_NAME, "VisualId");
            node.CreateOutput(IS_SHOWN_OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            IsVisualShownNode node = (IsVisualShownNode) Create(rect.position + new Vector2(20f, 20f));
            node._visualsData = this._visualsData;
            node._visualId = _visualId;
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        protected override void NodeGUI()
        {
        }

        // Each connected input overwrites its serialized field.
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // A wrong index raises NotExistingOutputException before any input is pulled.
            if(output != IS_SHOWN_OUTPUT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            this.GetInputValue(Inputs[VISUALDATA_INPUT_INDEX], ref _visualsData, canvas);
            this.GetInputValue(Inputs[VISUAL_ID_INPUT_INDEX], ref _visualId, canvas);

            // With no id, the question becomes whether any visual is shown. For example, after
            // HideVisualNode cleared VisualToDisplay to null, this returns false.
            if (_visualId == null)
            {
                return this.CastValue<T>(_visualsData.RuntimeData.VisualToDisplay != null);
            }
            // Otherwise the result is true only when the displayed id equals the requested one,
            // compared with ==. A different visual being shown still yields false.
            return this.CastValue<T>(_visualsData.RuntimeData.VisualToDisplay == _visualId);
        }
    }
}
