/*
 * Flow node that ends the game with a success flag and then still passes control to its flow
 * output. Execute checks the flow outputs, reads the "Is success" boolean input into _result,
 * calls EndGameManager.Instance.EndGame with it, and only after that executes the connected next
 * node.
 */
namespace RG.Lanterix.EventEditor
{
    using System;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.GoalEditor;
    using RG.Lanterix.NodeEditor;
    using RG.Lanterix.Survival;

    using UnityEngine;

    [Node(false, "End Game Nodes/End Game Node", 
        new Type[] {
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(Goal)
        })]
    public class EndGameNode : EventNode
    {
        public const string ID = "EE_EndGameNode";

        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string RESULT_INPUT_NAME = "Is success";

        // Flow input 0 and result input 1 match the order of the input calls in Create.
        private const int FLOW_INPUT_INDEX = 0;
        private const int RESULT_INPUT_INDEX = 1;

        private const int OUTPUT_INDEX = 0;

        private const string NODE_NAME = "End Game";

        // Success flag stored on the node; it defaults to false, is copied by Duplicate and is
        // passed by reference to the input read.
        [SerializeField]
        private bool _result;



        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            EndGameNode node = CreateInstance<EndGameNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 100);
            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(RESULT_INPUT_NAME, "Bool");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            EndGameNode node = (EndGameNode)Create(this.rect.position + new Vector2(20, 20));
            node._result = this._result;
            return node;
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
            // Here the flow check runs before any game state changes, which is the reverse of the
            // order in the deck nodes.
            CheckAreAllFlowOutputsConnected();

            // Get results or the override result.
            GetInputValue(Inputs[RESULT_INPUT_INDEX], ref _result, canvas);
            
            // For example, a true on "Is success" ends the game as a success, and the flow output
            // is still executed afterwards.
            EndGameManager.Instance.EndGame(_result);

            Outputs[OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
