/*
 * Flow node that asks the VisualsManager singleton to hide every visual, then hands flow to the
 * next node. It holds no serialized state. Duplicate therefore just builds a fresh node next to
 * this one, and Execute needs no inputs.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that hides all visuals.
    /// </summary>
    [Node(false, "Utility Nodes/Hide All Visuals Node", new[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),  typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(GoalEditor.Goal)
    })]
    public class HideAllVisualsNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_hideAllVisualsNode";
        public override string GetID { get { return ID; } }

        #endregion
        #region Private fields
        
        private const string NODE_NAME = "Hide all visuals";

        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";

        #endregion

        #region Private const fields

        /// <summary>
        /// Input that executes node
        /// </summary>
        private const int FLOW_INPUT_INDEX = 0;

        private const int FLOW_OUTPUT_INDEX = 0;

        #endregion

        public override Node Create(Vector2 pos)
        {
            HideAllVisualsNode node = CreateInstance<HideAllVisualsNode>();

            // The node is 250 by 40 using the shared size constants, with one flow input and one
            // flow output.
            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_250, Constants.NODE_SIZE_40);
            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // There are no fields to copy. The new node is offset 20 units right and down from
            // this one, and pos is ignored.
            return Create(rect.position + new Vector2(20f, 20f));
        }

        protected override void OnNodeValidate()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Visuals are hidden before flow moves on, so nodes run afterwards start with nothing
            // displayed.
            VisualsManager.Instance.HideAllVisuals();
            // The check runs on each execution, before the flow output is followed.
            CheckAreAllFlowOutputsConnected();
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
