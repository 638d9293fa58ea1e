/*
 * Routes an event's flow by which character attribute the player picked, and rolls a success check
 * for that pick. Execute reads the PlayerDecision from the Result input, and the four candidate
 * attributes from their inputs. It then calls IsSuccessful, which reads the modifier input, rolls
 * against the picked attribute's value, records a stats entry and feeds the outcome to the parent
 * SurvivalEvent. The first candidate equal to the pick selects which of four flow outputs runs
 * next. GetValue serves the picked attribute and the cached success flag to downstream nodes, so
 * its values are current only after Execute has run.
 */
using System;
using UnityEngine;
using NodeEditorFramework; 
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.Common;

namespace RG.Lanterix.EventEditor
{
	[Node (false, "Player Input/Get Attribute Result Node", new Type[]{typeof(SurvivalEvent)})]
	public class GetAttributeResultNode : PlayerDecisionNode 
	{ 
		private const string ID = "EE_GetAttributeResultNode";      
		public override string GetID { get { return ID; } }

		private const string INPUT_RESULT_NAME = "Result";
		private const string NODE_NAME = "Get Attribute Result";
		private const string ATTRIBUTE_ONE_NAME = "Attribute 1";
		private const string ATTRIBUTE_TWO_NAME = "Attribute 2";
		private const string ATTRIBUTE_THREE_NAME = "Attribute 3";
		private const string ATTRIBUTE_FOUR_NAME = "Attribute 4";
		private const string INPUT_SUCCESS_MODIFIER_NAME = "Success Modifier";
		private const string OUTPUT_SUCCES_NAME = "Success";
		private const string OUTPUT_ATTRIBUTE_NAME = "Attribute";
		// Output indices follow the order of the CreateOutput calls in Create: four flow outputs
		// at 0 to 3, the Attribute value at 4 and the Success flag at 5. Reordering those calls
		// breaks these constants.
		private const int OUTPUT_ATTRIBUTE_ONE_INDEX = 0;
		private const int OUTPUT_ATTRIBUTE_TWO_INDEX = 1;
		private const int OUTPUT_ATTRIBUTE_THREE_INDEX = 2;
		private const int OUTPUT_ATTRIBUTE_FOUR_INDEX = 3;		
		private const int OUTPUT_ATTRIBUTE_INDEX = 4;
		private const int OUTPUT_SUCCES_INDEX = 5;
		// Input indices start at 1 because Create adds the Flow multi-input first, at 0; Result is
		// 1, the attributes are 2 to 5 and the modifier is 6.
		private const int INPUT_RESULT_INDEX = 1;
		private const int INPUT_ATTRIBUTE_ONE_INDEX = 2;
		private const int INPUT_ATTRIBUTE_TWO_INDEX = 3;
		private const int INPUT_ATTRIBUTE_THREE_INDEX = 4;
		private const int INPUT_ATTRIBUTE_FOUR_INDEX = 5;
		private const int INPUT_SUCCESS_MODIFIER_INDEX = 6;
		private const string ENTRY_DEFAULT_MODE = "None";
		private const string ENTRY_TEAM_MODE = "Team";
		

		// Candidate attributes are read through their inputs on each Execute and compared against
		// the picked attribute in order 1 to 4.
		[SerializeField]
		private CharacterAttribute _attribute1;
		[SerializeField]
		private CharacterAttribute _attribute2;
		[SerializeField]
		private CharacterAttribute _attribute3;
		[SerializeField]
		private CharacterAttribute _attribute4;
		// Filled by Execute and reused by IsSuccessful and GetValue, so both depend on Execute
		// having run first.
		[SerializeField]
		private PlayerDecision _currentDecision;
		[SerializeField]
		private float _successModifier;
		// Result of the last roll, served through the Success output.
		[SerializeField]
		private bool _success;

		// Builds a fresh node with a fixed 200x160 rect; the order of the port calls defines the
		// index constants above.
		public override Node Create (Vector2 pos)
		{
			GetAttributeResultNode node = CreateInstance <GetAttributeResultNode> ();
			node.rect = new Rect(pos.x, pos.y, 200, 160);
			node.name = NODE_NAME;

			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateInput(INPUT_RESULT_NAME, "PlayerDecision");
			node.CreateInput(ATTRIBUTE_ONE_NAME, "Attributes");
			node.CreateInput(ATTRIBUTE_TWO_NAME, "Attributes");
			node.CreateInput(ATTRIBUTE_THREE_NAME, "Attributes");
			node.CreateInput(ATTRIBUTE_FOUR_NAME, "Attributes");
			node.CreateInput(INPUT_SUCCESS_MODIFIER_NAME, "Float");
			node.CreateOutput(ATTRIBUTE_ONE_NAME, "Flow");
			node.CreateOutput(ATTRIBUTE_TWO_NAME, "Flow");
			node.CreateOutput(ATTRIBUTE_THREE_NAME, "Flow");
			node.CreateOutput(ATTRIBUTE_FOUR_NAME, "Flow");
			node.CreateOutput(OUTPUT_ATTRIBUTE_NAME, "Attributes");
			node.CreateOutput(OUTPUT_SUCCES_NAME, "Bool");

			return node;
		}

		// Ignores pos and offsets the copy by (20, 20) from this node; since it goes through
		// Create, none of the serialized fields are carried over.
		public override Node Duplicate (Vector2 pos)
		{
			return Create (this.rect.position + new Vector2 (20, 20));
		}

		protected override void NodeEnable()
		{
			
		}


		protected override void NodeGUI ()
		{	
		}

		// Keeps the base checks and adds an error when Result is unconnected, since Execute has no
		// other source for the decision.
		protected override void OnNodeValidate ()
		{
			base.OnNodeValidate();
			if(!Inputs[INPUT_RESULT_INDEX].isConnected)
			{
				LogMessage(string.Format("Result input is not connected: {0}", GetID), Node.EMessageType.ERROR);
			}
		}

		public override void Execute (NodeCanvas canvas)
		{	
            // Stored in the field so IsSuccessful and GetValue see the same decision.
            GetInputValue<PlayerDecision>(Inputs[INPUT_RESULT_INDEX], ref _currentDecision, canvas);
			if (!(_currentDecision is PlayerAttributeDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerAttributeDecision), _currentDecision.GetType());
			}
			CharacterAttribute decision = ((PlayerAttributeDecision)_currentDecision).Result;
			GetInputValue<CharacterAttribute>(Inputs[INPUT_ATTRIBUTE_ONE_INDEX], ref _attribute1, canvas);
			GetInputValue<CharacterAttribute>(Inputs[INPUT_ATTRIBUTE_TWO_INDEX], ref _attribute2, canvas);
			GetInputValue<CharacterAttribute>(Inputs[INPUT_ATTRIBUTE_THREE_INDEX], ref _attribute3, canvas);
			GetInputValue<CharacterAttribute>(Inputs[INPUT_ATTRIBUTE_FOUR_INDEX], ref _attribute4, canvas);
			// The roll happens before branching. The stats entry and WasEventSuccessful are set
			// whichever output runs, and also when no attribute matches and the final exception is
			// thrown.
			_success = IsSuccessful(canvas);
			if (ParentEvent is SurvivalEvent)
			{
				((SurvivalEvent)ParentEvent).WasEventSuccessful = _success;
			}
			// Candidates are tested in order, so if one attribute is wired to two inputs only the
			// lower-numbered output ever runs. A chosen branch whose output is unconnected throws
			// rather than ending the flow quietly.
			if (decision == _attribute1)
			{
				if(!Outputs[OUTPUT_ATTRIBUTE_ONE_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_ATTRIBUTE_ONE_INDEX);
				}
				Outputs[OUTPUT_ATTRIBUTE_ONE_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == _attribute2)
			{
				
				if(!Outputs[OUTPUT_ATTRIBUTE_TWO_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_ATTRIBUTE_TWO_INDEX);
				}	
				Outputs[OUTPUT_ATTRIBUTE_TWO_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == _attribute3)
			{
				
				if(!Outputs[OUTPUT_ATTRIBUTE_THREE_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_ATTRIBUTE_THREE_INDEX);
				}				
				Outputs[OUTPUT_ATTRIBUTE_THREE_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else if (decision == _attribute4)
			{								
				if(!Outputs[OUTPUT_ATTRIBUTE_FOUR_INDEX].isConnected)
				{
					throw new NotConnectedOutputException(GetID, OUTPUT_ATTRIBUTE_FOUR_INDEX);
				}				
				Outputs[OUTPUT_ATTRIBUTE_FOUR_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else
			{
				// Reached when the pick matches none of the four candidates.
				throw new WrongDecisionConnectionExcpetion(GetID);
			}
		}

		// Passes when the clamped attribute value is at least a uniform roll in [0, 1]. Each call
		// rolls anew and adds one stats entry, so a second call outside Execute records a second
		// test.
		public bool IsSuccessful(NodeCanvas canvas)
		{
			if (!(_currentDecision is PlayerAttributeDecision))
			{
				throw new WrongDecisionTypeException(typeof(PlayerAttributeDecision), _currentDecision.GetType());
			}
            // Starts as a single-character test; the team branch turns it into a crew test.
            TestStatsEntry entry = new TestStatsEntry();
            entry.IsCrewTest = false;
            PlayerAttributeDecision giver = (PlayerAttributeDecision)_currentDecision;
			float attValue = 0.0f;
			string mode = ENTRY_DEFAULT_MODE;
			// A team decision uses the combined team value for the picked attribute id, and a
			// single character uses its own runtime value. With neither, attValue stays 0, so only
			// the modifier can raise the chance.
			if (giver.IsTeam)
			{
			    entry.IsCrewTest = true;
			    mode = ENTRY_TEAM_MODE;
				attValue = CharacterAttribute.CalculateTeamAttributeValue(giver.Result.Id);
			}
			else if (giver.Character != null)
			{
			    mode = giver.Character.name;
			    entry.IsCaptain = giver.Character.RuntimeData.IsCaptain;
			    entry.TestedCharacterId = giver.Character.ID;
				attValue = giver.Character.RuntimeData.GetAttributeById(giver.Result.Id).Value;
			}
			// The float overload of UnityEngine.Random.Range includes both ends, so a clamped
			// value of 1 always passes.
			float rng = UnityEngine.Random.Range(0.0f, 1.0f);
			GetInputValue<float>(Inputs[INPUT_SUCCESS_MODIFIER_INDEX], ref _successModifier, canvas);
			// Example: attribute 0.4 with modifier 0.25 gives 0.65, which passes on rolls up to
			// 0.65; with modifier 0.8 the sum of 1.2 clamps to 1.0.
			attValue = Mathf.Clamp(attValue + _successModifier, 0.0f, 1.0f);
		    // A non-team test with no character is booked against the captain, so every non-crew
		    // entry carries a character id.
		    if (string.IsNullOrEmpty(entry.TestedCharacterId) && !entry.IsCrewTest)
		    {
                entry.IsCaptain = true;
                entry.TestedCharacterId = CharacterManager.Instance.GetCharacterList().GetCaptain().ID;
		    }
		    entry.TestedAttributeId = giver.Result.Id;
            entry.Day = EndOfDayManager.Instance.AcutalDay - 1;  

            // Both paths record the entry before returning; only IsPassed differs.
            if (attValue >= rng)
			{
			    entry.IsPassed = true;
			    StatsManager.Instance.AddTestStatsEntry(entry);
				return true;
			}
			entry.IsPassed = false;
		    StatsManager.Instance.AddTestStatsEntry(entry);
			return false;
		}

		// Output 4 returns the picked attribute from the stored decision, and output 5 returns the
		// flag from the last Execute. The flow outputs 0 to 3 carry no value and throw, like any
		// other index.
		public override T GetValue<T> (int output, NodeCanvas canvas)
		{
			if (output == OUTPUT_ATTRIBUTE_INDEX)
			{
				if (!(_currentDecision is PlayerAttributeDecision))
				{
					throw new WrongDecisionTypeException(typeof(PlayerAttributeDecision), _currentDecision.GetType());
				}
				CharacterAttribute decision = ((PlayerAttributeDecision)_currentDecision).Result;
				return CastValue<T>(decision);
			}
			else if(output == OUTPUT_SUCCES_INDEX)
			{
				return CastValue<T>(_success);
			}
			else
			{
				throw new NotExistingOutputException(GetID, output);
			}
		}
	} 
}
