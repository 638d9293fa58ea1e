/*
 * Implements a flow node that records a chosen end-game canvas as the captain's fate in the
 * current end-game data and then continues the flow. It has only flow ports, and the canvas comes
 * from a serialized field that Duplicate copies. Execute asks the end-game manager singleton for
 * its data, stores the canvas only when that data exists, and executes the next node either way.
 * Validation warns about a missing flow input and reports an unconnected output as an error.
 */
using System;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.EndGameEditor;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "End Game Nodes/Set Captains Fate Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class SetCaptainsFateNode : EventNode
    {
        public const string ID = "EE_setCaptainsFateNode";
        const int FLOW_INPUT_INDEX = 0;
        const int FLOW_OUTPUT_INDEX = 0;
        const string NODE_NAME = "Set captains fate";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";

        // Holds the end-game canvas to store. No input port feeds it, so this serialized value is
        // the only source.
        [SerializeField] private EndGameCanvas _endGameCanvas;

        public override string GetID => ID;

        public SetCaptainsFateNode()
		{
		}

        public override Node Create(Vector2 pos)
        {
            SetCaptainsFateNode node = CreateInstance<SetCaptainsFateNode>();

            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;
    
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetCaptainsFateNode node = (SetCaptainsFateNode) Create(rect.position + new Vector2(20, 20));

            node._endGameCanvas = _endGameCanvas;

            return node;
        }

        protected override void NodeEnable()
        {            
        }

        protected override void OnNodeValidate()
        {            
            if(! Inputs[FLOW_INPUT_INDEX].isConnected)
            {
                LogMessage("No flow input connected to Set captains fate", EMessageType.WARNING);
            }

            // An unconnected output is logged as an error, while the missing input above is only a
            // warning, because Execute always fetches the next node across this output.
            if (!Outputs[FLOW_OUTPUT_INDEX].isConnected)
            {
                LogMessage("Flow output not connected in Set captains fate", EMessageType.ERROR);
            }
        }

        protected override void NodeGUI()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            CheckAreAllFlowOutputsConnected();

            EndGameData endGameData = EndGameManager.Instance.GetEndGameData();

            // With no end-game data the fate is not recorded, but the flow below still runs.
            if (endGameData != null)
            {
                // The reference itself is assigned, so an empty serialized canvas field is written
                // as null.
                endGameData.RuntimeData.CaptainsFate = _endGameCanvas;
            }

            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
