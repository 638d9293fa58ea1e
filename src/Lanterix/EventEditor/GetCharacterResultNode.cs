/*
 * Routes flow by which of four wired-in characters the player picked. Execute reads the
 * PlayerDecision from the Result input and the four candidate characters from their inputs. It
 * marks the parent SurvivalEvent successful when a character was picked, then runs the flow output
 * of the first candidate equal to the pick. GetValue later returns the picked character from the
 * decision that the last Execute stored.
 */
using System;
using UnityEngine;
using NodeEditorFramework; 
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
	[Node (false, "Player Input/Get Character Result Node", new Type[]{typeof(SurvivalEvent)})]
	public class GetCharacterResultNode : PlayerDecisionNode 
	{ 
		private const string ID = "EE_GetCharacterResultNode";      
		public override string GetID { get { return ID; } }

		private const string INPUT_RESULT_NAME = "Result";
		private const string INPUT_OUTPUT_CHARACTER_1_NAME = "Character 1";
		private const string INPUT_OUTPUT_CHARACTER_2_NAME = "Character 2";
		private const string INPUT_OUTPUT_CHARACTER_3_NAME = "Character 3";
		private const string INPUT_OUTPUT_CHARACTER_4_NAME= "Character 4";
		private const string OUTPUT_CHARACTER_NAME = "Character";
		private const string NODE_NAME = "Get Character Result";
		// Inputs start at 1 because Create adds the Flow multi-input first; Result is 1 and the
		// candidates are 2 to 5. Outputs 0 to 3 are the flow branches and 4 is the Character
		// value.
		private const int INPUT_RESULT_INDEX = 1;
		private const int INPUT_CHARACTER_1_INDEX = 2;
		private const int INPUT_CHARACTER_2_INDEX = 3;
		private const int INPUT_CHARACTER_3_INDEX = 4;
		private const int INPUT_CHARACTER_4_INDEX = 5;
		private const int OUTPUT_CHARACTER_1_INDEX = 0;
		private const int OUTPUT_CHARACTER_2_INDEX = 1;
		private const int OUTPUT_CHARACTER_3_INDEX = 2;
		private const int OUTPUT_CHARACTER_4_INDEX = 3;
		private const int OUTPUT_CHARACTER_INDEX = 4;

		[SerializeField]
		private PlayerDecision _currentDecision;
		// Candidates are read through their inputs at the start of each Execute, before any
		// comparison.
		[SerializeField]
		private Character _character1;
		[SerializeField]
		private Character _character2;
		[SerializeField]
		private Character _character3;
		[SerializeField]
		private Character _character4;


		// Candidate inputs share the Character connection type with the value output, so another
		// node's character output can feed them.
		public override Node Create (Vector2 pos)
		{
			GetCharacterResultNode node = CreateInstance <GetCharacterResultNode> ();
			node.rect = new Rect(pos.x, pos.y, 200, 160);
			node.name = NODE_NAME;

			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateInput(INPUT_RESULT_NAME, "PlayerDecision");
			node.CreateInput(INPUT_OUTPUT_CHARACTER_1_NAME, OUTPUT_CHARACTER_NAME);
			node.CreateInput(INPUT_OUTPUT_CHARACTER_2_NAME, OUTPUT_CHARACTER_NAME);
			node.CreateInput(INPUT_OUTPUT_CHARACTER_3_NAME, OUTPUT_CHARACTER_NAME);
			node.CreateInput(INPUT_OUTPUT_CHARACTER_4_NAME, OUTPUT_CHARACTER_NAME);
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_1_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_2_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_3_NAME, "Flow");
			node.CreateOutput(INPUT_OUTPUT_CHARACTER_4_NAME, "Flow");
			node.CreateOutput(OUTPUT_CHARACTER_NAME, OUTPUT_CHARACTER_NAME);
			return node;

		}

		// Ignores pos and offsets the copy by (20, 20) from this node; fields are not carried over
		// because Create builds a new node.
		public override Node Duplicate (Vector2 pos)
		{
			return Create (this.rect.position + new Vector2 (20, 20));
		}

		// Empty and without a base call, so this node runs no validation, unlike the attribute
		// node, which checks that Result is connected.
		protected override void OnNodeValidate ()
		{
		}

		protected override void NodeEnable()
		{
		}


		protected override void NodeGUI ()
		{			
		}

		public override void Execute (NodeCanvas canvas)
		{	
           // Kept in the field so GetValue returns the same pick.
           GetInputValue<PlayerDecision>(Inputs[INPUT_RESULT_INDEX], ref _currentDecision, canvas);
			if (!(_currentDecision is PlayerCharacterDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerCharacterDecision), _currentDecision.GetType());
			}
			Character decision = ((PlayerCharacterDecision)_currentDecision).Result;
			GetInputValue<Character>(Inputs[INPUT_CHARACTER_1_INDEX], ref _character1, canvas);
			GetInputValue<Character>(Inputs[INPUT_CHARACTER_2_INDEX], ref _character2, canvas);
			GetInputValue<Character>(Inputs[INPUT_CHARACTER_3_INDEX], ref _character3, canvas);
			GetInputValue<Character>(Inputs[INPUT_CHARACTER_4_INDEX], ref _character4, canvas);	
				
			// A null pick marks the event as failed, then still goes through the matching.
			if (ParentEvent is SurvivalEvent)
			{
				((SurvivalEvent)ParentEvent).WasEventSuccessful = decision != null;
			}
			// Candidates are compared in order 1 to 4, so a character wired to two inputs only
			// ever reaches the lower output, and a pick matching none throws at the end. Each
			// chosen branch must be connected, or a NotConnectedOutputException is raised.
			if (decision == _character1)
			{
				if(!Outputs[OUTPUT_CHARACTER_1_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_1_INDEX);
				}
				
				Outputs[OUTPUT_CHARACTER_1_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == _character2)
			{
				
				if(!Outputs[OUTPUT_CHARACTER_2_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_2_INDEX);
				}

				Outputs[OUTPUT_CHARACTER_2_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == _character3)
			{				
				if(!Outputs[OUTPUT_CHARACTER_3_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_3_INDEX);
				}

				Outputs[OUTPUT_CHARACTER_3_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);

			}
			else if (decision == _character4)
			{				
				if(!Outputs[OUTPUT_CHARACTER_4_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_CHARACTER_4_INDEX);
				}

				Outputs[OUTPUT_CHARACTER_4_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}

			else
			{
				throw new WrongDecisionConnectionExcpetion(GetID);
			}


		}

		// Only output 4 holds a value; other indices, including the flow outputs, throw.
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
