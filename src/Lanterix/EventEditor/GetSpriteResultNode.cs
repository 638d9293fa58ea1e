/*
 * Routes flow by which sprite card the player chose, numbered 0 to 3 or -1 for none, and defines
 * the decision type that carries that choice. Execute reads a PlayerSpriteDecision from the Result
 * input, marks the parent SurvivalEvent successful unless the number is -1, and runs the output
 * for that number. GetValue returns the chosen number as an int, taken from the decision stored by
 * the last Execute.
 */
using System;
using UnityEngine;
using NodeEditorFramework; 
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
	[Node (false, "Player Input/Get Sprite Result Node", new Type[]{typeof(SurvivalEvent)  })]
	public class GetSpriteResultNode : PlayerDecisionNode 
	{ 
		private const string ID = "EE_GetSpriteResultNode";      
		public override string GetID { get { return ID; } }

		private const string INPUT_RESULT_NAME = "Result";
		private const string INPUT_OUTPUT_CHOICE_1_NAME = "Choice 1";
		private const string INPUT_OUTPUT_CHOICE_2_NAME = "Choice 2";
		private const string INPUT_OUTPUT_CHOICE_3_NAME = "Choice 3";
		private const string INPUT_OUTPUT_CHOICE_4_NAME= "Choice 4";
		private const string OUTPUT_NO_CHOICE_NAME = "No Choice";
		private const string OUTPUT_RES_NAME = "Choice";
		private const string NODE_NAME = "Get Sprite Result";
		// Result is input 1 because Create adds the Flow multi-input first. Outputs 0 to 3 are the
		// four choices, 4 is No Choice and 5 is the int value.
		private const int INPUT_RESULT_INDEX = 1;
		private const int OUTPUT_CHOICE_1_INDEX = 0;
		private const int OUTPUT_CHOICE_2_INDEX = 1;
		private const int OUTPUT_CHOICE_3_INDEX = 2;
		private const int OUTPUT_CHOICE_4_INDEX = 3;
		private const int OUTPUT_NO_CHOICE_INDEX = 4;
		private const int OUTPUT_RES_INDEX = 5;
		private const int CHOICE_1_CARD_ID = 3;
		private const int CHOICE_2_CARD_ID = 2;
		private const int CHOICE_3_CARD_ID = 1;
		private const int CHOICE_4_CARD_ID = 0;
		// Marks a decision with no card chosen; it routes to the No Choice output.
		private const int NO_CHOICE_ID = -1;

		[SerializeField]
		private PlayerDecision _currentDecision;

		// The output order here must match the OUTPUT_ indices, because Execute compares
		// ChoosenNumber directly with them.
		public override Node Create (Vector2 pos)
		{
			GetSpriteResultNode node = CreateInstance <GetSpriteResultNode> ();
			node.rect = new Rect(pos.x, pos.y, 200, 160);
			node.name = NODE_NAME;

			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateInput(INPUT_RESULT_NAME, "PlayerDecision");
			node.CreateOutput(INPUT_OUTPUT_CHOICE_1_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHOICE_2_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHOICE_3_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHOICE_4_NAME, "Flow");
			node.CreateOutput(OUTPUT_NO_CHOICE_NAME, "Flow");
			node.CreateOutput(OUTPUT_RES_NAME, "Int");
			return node;
		}

		public override Node Duplicate (Vector2 pos)
		{
			return Create (this.rect.position + new Vector2 (20, 20));
		}

		protected override void OnNodeValidate ()
		{
		}

		protected override void NodeGUI ()
		{			
		}

		public override void Execute (NodeCanvas canvas)
		{
            // Stored in the field so GetValue reads the same choice later.
            GetInputValue<PlayerDecision>(Inputs[INPUT_RESULT_INDEX], ref _currentDecision, canvas);
			if (!(_currentDecision is PlayerSpriteDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerSpriteDecision), _currentDecision.GetType());
			}
			PlayerSpriteDecision decision = (PlayerSpriteDecision)_currentDecision;
			
			// Any number other than -1 counts as success here, even one that the branching below
			// rejects.
			if (ParentEvent is SurvivalEvent)
			{
				((SurvivalEvent)ParentEvent).WasEventSuccessful = decision.ChoosenNumber != NO_CHOICE_ID;
			}
			// ChoosenNumber serves directly as the output index: 0 runs Choice 1, 2 runs Choice 3
			// and -1 runs No Choice. Any other number, such as 4, throws after WasEventSuccessful
			// has already been set to true.
			if (decision.ChoosenNumber == OUTPUT_CHOICE_1_INDEX)
			{				
				if(!Outputs[OUTPUT_CHOICE_1_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHOICE_1_INDEX);
				}
				Outputs[OUTPUT_CHOICE_1_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

			}
			else if (decision.ChoosenNumber == OUTPUT_CHOICE_2_INDEX)
			{				
				if(!Outputs[OUTPUT_CHOICE_2_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHOICE_2_INDEX);
				}
				Outputs[OUTPUT_CHOICE_2_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

	
			}
			else if (decision.ChoosenNumber == OUTPUT_CHOICE_3_INDEX)
			{				
				if(!Outputs[OUTPUT_CHOICE_3_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHOICE_3_INDEX);
				}
                Outputs[OUTPUT_CHOICE_3_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

			} 
			else if (decision.ChoosenNumber == OUTPUT_CHOICE_4_INDEX)
			{				
				if(!Outputs[OUTPUT_CHOICE_4_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHOICE_4_INDEX);
				}
               Outputs[OUTPUT_CHOICE_4_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

			}
			else if (decision.ChoosenNumber == NO_CHOICE_ID)
			{
				if(!Outputs[OUTPUT_NO_CHOICE_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_NO_CHOICE_INDEX);
				}
                Outputs[OUTPUT_NO_CHOICE_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

			}
			else
			{
				throw new WrongDecisionConnectionExcpetion(GetID);
			}
		}

		// Only output 5 returns a value: the raw ChoosenNumber, including -1. All other indices
		// throw.
		public override T GetValue<T> (int output, NodeCanvas canvas)
		{
			if (output != OUTPUT_RES_INDEX)
			{
				throw new NotExistingOutputException(GetID, output);
			}
			if (!(_currentDecision is PlayerSpriteDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerSpriteDecision), _currentDecision.GetType());
			}
			int res = ((PlayerSpriteDecision)_currentDecision).ChoosenNumber;
			return CastValue<T>(res);
		}
	} 

	/// <summary>
	/// Decision payload for sprite choices; Result holds the chosen condition, while the node
	/// branches on ChoosenNumber rather than on Result.
	/// </summary>
	[System.Serializable]
	public class PlayerSpriteDecision : PlayerDecision
	{      
		public BaseActionCondition Result;

		/// <summary>
		/// The text comes from the chosen condition's Sprite, so Result must be set before this is
		/// called.
		/// </summary>
		public override string ToString ()
		{
			return Result.Sprite.ToString();
		}
	}
}
