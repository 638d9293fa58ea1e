/*
 * Implements a debug flow node with one multi flow input and one flow output, whose Execute has no
 * effect of its own. It runs the output check and then hands execution straight to the next
 * connected node. The node keeps no serialized state, so Duplicate just creates a fresh node
 * offset from this one.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Debug Nodes/Pause Editor Execution Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent), typeof (ReportEvent)})]
    public class PauseEditorExecutionNode : LanterixNode
    {
        public const string ID = "EE_PauseEditorExecutionNode";
        public override string GetID => ID;

        public PauseEditorExecutionNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            PauseEditorExecutionNode node = CreateInstance<PauseEditorExecutionNode> ();

            // The rect is 300 by 105, which is larger than the other event nodes here, even though
            // NodeGUI draws nothing.
            node.rect = new Rect(pos.x, pos.y, 300, 105);
            node.name = "Pause Editor Execution";

            node.CreateMutliInput("In", "Flow");
            node.CreateOutput ("Out", "Flow");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeEnable()
        {            
        }

        protected override void NodeGUI()
        {
        }
        
        protected override void OnNodeValidate()
        {            
        }

        public override void Execute(NodeCanvas canvas)
        {
            CheckAreAllFlowOutputsConnected();

            // Output 0 is the Out port created in Create and the only output, so the flow
            // continues unchanged through it.
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }  
    }
}
