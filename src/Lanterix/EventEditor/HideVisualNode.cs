/*
 * Flow node that clears what a single VisualsData displays. Execute first pulls the VisualsData
 * from input 1 into _visuals, then sets its RuntimeData.VisualToDisplay to null and passes flow
 * on. IsVisualShownNode treats a null VisualToDisplay as nothing shown, so a check placed after
 * this node reports false for the same VisualsData.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that hides visual.
    /// </summary>
    [Node(false, "Utility Nodes/Hide Visual Node", new[]
    {
       typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),  typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(GoalEditor.Goal)
    })]
    public class HideVisualNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_hideVisualNode";
        public override string GetID { get { return ID; } }

        #endregion
        #region Serialized private fields

        // The target whose runtime visual is cleared. A connected input replaces it when the node
        // runs.
        [SerializeField] 
        private VisualsData _visuals = null;

        #endregion
        
        #region Private fields
        
        private const string NODE_NAME = "Hide visual";

        private const string FLOW_OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string VISITOR_INPUT_NAME = "Visual";

        #endregion

        #region Private const fields

        /// <summary>
        /// Input that executes node
        /// </summary>
        private const int FLOW_INPUT_INDEX = 0;

        private const int FLOW_OUTPUT_INDEX = 0;
        private const int VISITOR_INPUT_INDEX = 1;

        #endregion

        public override Node Create(Vector2 pos)
        {
            HideVisualNode node = CreateInstance<HideVisualNode>();

            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_250, Constants.NODE_SIZE_40);
            node.name = NODE_NAME;
            // Input order fixes the indices: flow is 0 and the VisualsData input is 1, matching
            // VISITOR_INPUT_INDEX.
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(VISITOR_INPUT_NAME, "VisualsData");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Keeps the same _visuals target on the copy, which is offset 20 units right and down.
            HideVisualNode node = (HideVisualNode) Create(rect.position + new Vector2(20f, 20f));
            node._visuals = this._visuals;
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

        public override void Execute(NodeCanvas canvas)
        {
            // Pulled before the clear so a connected VisualsData takes effect. _visuals must end
            // up non-null or the next line throws NullReferenceException.
            this.GetInputValue(Inputs[VISITOR_INPUT_INDEX], ref _visuals, canvas);

            // Null is the 'nothing shown' value that IsVisualShownNode reads and that
            // ShowVisualNode replaces with a VisualId.
            _visuals.RuntimeData.VisualToDisplay = null;
            
            CheckAreAllFlowOutputsConnected();
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
