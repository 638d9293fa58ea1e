/*
 * Routes flow by which character the player picked from a list supplied at runtime. Execute reads
 * the PlayerDecision from the Result input and a List<Character> from the CharacterList input. It
 * marks the parent SurvivalEvent successful when a character was picked, then runs the flow output
 * whose number matches the pick's position in the list. GetValue hands the picked character to
 * downstream nodes, using the decision stored by the last Execute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NodeEditorFramework; 
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
	[Node (false, "Player Input/Get Character Result List Node", new Type[]{typeof(SurvivalEvent)})]
	public class GetCharacterResultListNode : PlayerDecisionNode 
	{ 
		private const string ID = "EE_GetCharacterResultListNode";      
		public override string GetID { get { return ID; } }

		private const string INPUT_RESULT_NAME = "Result";
		private const string INPUT_OUTPUT_CHARACTER_1_NAME = "Character 1";
		private const string INPUT_OUTPUT_CHARACTER_2_NAME = "Character 2";
		private const string INPUT_OUTPUT_CHARACTER_3_NAME = "Character 3";
		private const string INPUT_OUTPUT_CHARACTER_4_NAME= "Character 4";
		private const string INPUT_CHARACTER_LIST_NAME= "CharacterList";
		private const string OUTPUT_CHARACTER_NAME = "Character";
		private const string NODE_NAME = "Get Character List Result";
		// Create adds the Flow multi-input first, so Result sits at input 1 and the list at 2;
		// outputs 0 to 3 are flow and output 4 carries the character.
		private const int INPUT_RESULT_INDEX = 1;
		private const int INPUT_CHARACTER_LIST_INDEX = 2;
		private const int OUTPUT_CHARACTER_1_INDEX = 0;
		private const int OUTPUT_CHARACTER_2_INDEX = 1;
		private const int OUTPUT_CHARACTER_3_INDEX = 2;
		private const int OUTPUT_CHARACTER_4_INDEX = 3;
		private const int OUTPUT_CHARACTER_INDEX = 4;

		[SerializeField]
		private PlayerDecision _currentDecision;

		public override Node Create (Vector2 pos)
		{
			GetCharacterResultListNode node = CreateInstance <GetCharacterResultListNode> ();
			node.rect = new Rect(pos.x, pos.y, 200, 160);
			node.name = NODE_NAME;

			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateInput(INPUT_RESULT_NAME, "PlayerDecision");
			node.CreateInput(INPUT_CHARACTER_LIST_NAME, INPUT_CHARACTER_LIST_NAME);
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_1_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_2_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_3_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_4_NAME, "Flow");
			node.CreateOutput(OUTPUT_CHARACTER_NAME, OUTPUT_CHARACTER_NAME);
			return node;

		}

		// Ignores pos and offsets the copy by (20, 20) from this node; the stored decision is not
		// carried over.
		public override Node Duplicate (Vector2 pos)
		{
			return Create (this.rect.position + new Vector2 (20, 20));
		}
        
		protected override void NodeGUI ()
		{			
		}

		public override void Execute (NodeCanvas canvas)
		{	
           // Kept in the field so GetValue can return the same pick later.
           GetInputValue<PlayerDecision>(Inputs[INPUT_RESULT_INDEX], ref _currentDecision, canvas);
			if (!(_currentDecision is PlayerCharacterDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerCharacterDecision), _currentDecision.GetType());
			}
			Character decision = ((PlayerCharacterDecision)_currentDecision).Result;
			// The list is read fresh on each run and not stored on the node.
			List<Character> charcterList = GetInputValue<List<Character>>(Inputs[INPUT_CHARACTER_LIST_INDEX],canvas);
			
			// A null pick marks the event as failed but still goes on to the matching below.
			if (ParentEvent is SurvivalEvent)
			{
				((SurvivalEvent)ParentEvent).WasEventSuccessful = decision != null;
			}
			// Only the first four entries are compared, in order. A list shorter than the
			// comparisons reach throws ArgumentOutOfRangeException from the indexer. For example,
			// a two-entry list whose pick matches neither entry fails at index 2, and an empty
			// list fails at index 0. A pick found only past index 3 ends in the exception at the
			// bottom.
			if (decision == charcterList[0])
			{
				if(!Outputs[OUTPUT_CHARACTER_1_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_1_INDEX);
				}
				
				Outputs[OUTPUT_CHARACTER_1_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == charcterList[1])
			{
				
				if(!Outputs[OUTPUT_CHARACTER_2_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_2_INDEX);
				}

				Outputs[OUTPUT_CHARACTER_2_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == charcterList[2])
			{				
				if(!Outputs[OUTPUT_CHARACTER_3_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_3_INDEX);
				}

				Outputs[OUTPUT_CHARACTER_3_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

			}
			else if (decision == charcterList[3])
			{				
				if(!Outputs[OUTPUT_CHARACTER_4_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_4_INDEX);
				}

				Outputs[OUTPUT_CHARACTER_4_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}

			else
			{
				// No match among the first four list entries.
				throw new WrongDecisionConnectionExcpetion(GetID);
			}


		}

		// Only output 4 carries a value; the flow outputs and any other index throw.
		public override T GetValue<T> (int output, NodeCanvas canvas)
		{
			if (output != OUTPUT_CHARACTER_INDEX)
			{
				throw new NotExistingOutputException(GetID, output);
			}
			if (!(_currentDecision is PlayerCharacterDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerCharacterDecision), _currentDecision.GetType());
			}
			Character decision = ((PlayerCharacterDecision)_currentDecision).Result;

			return CastValue<T>(decision);
		}
	} 
}
