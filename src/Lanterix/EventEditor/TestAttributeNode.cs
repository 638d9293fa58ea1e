/*
 * Implements a flow node that rolls a random test against a character's or the team's attribute
 * and continues on a Success or a Failure branch. Execute reads the character, team flag and
 * attribute, and looks up the attribute value. It adds the success modifier, clamps the sum to
 * 0..1, and compares it with a uniform random number in 0..1. The attribute is also exposed as a
 * data output for other nodes. Validation flags a missing attribute, and a setup that gives
 * neither an attribute value nor a positive modifier.
 */
using RG.Lanterix.Survival;
using NodeEditorFramework;
using System;
using UnityEngine;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Flow Nodes/Test Attribute Node",
        new[]{
            typeof(SurvivalEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(ReportEvent),
            typeof(ConditionEvent)
        })]
    public class TestAttributeNode : FlowNode
    {
        private const string ID = "EE_TestAttributeNode";

        private const string NODE_NAME = "Test Attribute";

        private const string INPUT_ATTRIBUTE_NAME = "Attribute";
        private const string INPUT_SUCCESS_MODIFIER_NAME = "Success Modifier";
        private const string INPUT_CHARACTER_NAME = "Character";
        private const string INPUT_IS_TEAM_NAME = "Is Team";

        private const string OUTPUT_SUCCES_NAME = "Success";
        private const string OUTPUT_FAILURE_NAME = "Failure";
        private const string OUTPUT_ATTRIBUTE_NAME = "Attribute";

        //Outputs Indexes
        private const int OUTPUT_SUCCES_INDEX = 0;
        private const int OUTPUT_FAILURE_INDEX = 1;
        private const int OUTPUT_ATTRIBUTE_INDEX = 2;

        //Input indexes
        private const int INPUT_ATTRIBUTE_INDEX = 1;
        private const int INPUT_SUCCESS_MODIFIER_INDEX = 2;
        private const int INPUT_CHARACTER_INDEX = 3;
        private const int INPUT_IS_TEAM_INDEX = 4;

        [SerializeField]
        private CharacterAttribute _attribute;

        [SerializeField]
        private float _successModifier;

        [SerializeField]
        private Character _character;

        [SerializeField]
        private bool _isTeam;


        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            TestAttributeNode node = CreateInstance<TestAttributeNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 160);
            node.name = NODE_NAME;

            // Creation order sets the indices. The flow In is input 0, followed by Attribute 1,
            // Success Modifier 2, Character 3 and Is Team 4. The outputs are Success 0, Failure 1
            // and Attribute 2.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_ATTRIBUTE_NAME, "Attributes");
            node.CreateInput(INPUT_SUCCESS_MODIFIER_NAME, "Float");
            node.CreateInput(INPUT_CHARACTER_NAME, INPUT_CHARACTER_NAME);
            node.CreateInput(INPUT_IS_TEAM_NAME, "Bool");

            node.CreateOutput(OUTPUT_SUCCES_NAME, "Flow");
            node.CreateOutput(OUTPUT_FAILURE_NAME, "Flow");
            node.CreateOutput(OUTPUT_ATTRIBUTE_NAME, "Attributes");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // No settings are copied, so the copy starts with default fields. It sits 20,20 from
            // this node and ignores pos.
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
            base.OnNodeValidate();

            // The attribute can come from the serialized field or from the input. An error is
            // logged only when neither is present.
            if(_attribute == null && !Inputs[INPUT_ATTRIBUTE_INDEX].isConnected)
            {
                LogMessage($"Attribute value is null or not connected: {GetID}", EMessageType.ERROR);
            }

            // With no team flag, no character and no positive modifier, Execute starts from 0 and
            // the clamped value stays 0. That value can only match a random roll of exactly 0, so
            // this setup is warned about.
            if(!_isTeam && _character == null && !Inputs[INPUT_CHARACTER_INDEX].isConnected && _successModifier <= 0f)
            {
                LogMessage($"This will always be FAILURE:, {GetID}", EMessageType.WARNING);
            }

        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_CHARACTER_INDEX], ref _character, canvas);
            GetInputValue(Inputs[INPUT_IS_TEAM_INDEX], ref _isTeam, canvas);
            GetInputValue(Inputs[INPUT_ATTRIBUTE_INDEX], ref _attribute, canvas);

            // Starting at 0 means a non-team test with no character depends on the modifier alone.
            float characterAttributeValue = 0f;
            string characterName = "None";
            // Team mode takes priority. When _isTeam is true, the character is ignored and the
            // value comes from the team-wide calculation for this attribute's Id.
            if (_isTeam)
            {
                characterName = "Team";
                characterAttributeValue = CharacterAttribute.CalculateTeamAttributeValue(_attribute.Id);
            }
            else if (_character != null)
            {
                characterName = _character.name;
                characterAttributeValue = _character.RuntimeData.GetAttributeById(_attribute.Id).Value;
            }

            // Random.Range with float bounds can return both 0 and 1.
            float randomValue = UnityEngine.Random.Range(0f, 1f);

            // The modifier is fetched here, and the unmodified value is kept in defaultValue for
            // the log line below.
            GetInputValue(Inputs[INPUT_SUCCESS_MODIFIER_INDEX], ref _successModifier, canvas);
            float defaultValue = characterAttributeValue;
            // Example: a value of 0.4 with a modifier of 0.3 gives 0.7. A modifier of 0.8 gives
            // 1.2, which is clamped to 1.0 and passes every roll. A modifier of -0.6 gives 0.
            characterAttributeValue = Mathf.Clamp(characterAttributeValue + _successModifier, 0f, 1f);

            Debug.Log($"Mode: {characterName} | Original Value: {defaultValue} | Modifier: {_successModifier} | Value: {characterAttributeValue} | Random: {randomValue} | Result: {characterAttributeValue >= randomValue}");

            // Ties count as success, so a value of 0.7 against a roll of 0.7 takes the Success
            // branch.
            if (characterAttributeValue >= randomValue)
            {
                Outputs[OUTPUT_SUCCES_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            else
            {
                Outputs[OUTPUT_FAILURE_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The inputs are refreshed on each request, so the attribute output matches whatever
            // is connected at that moment. Only output 2 is served; the flow outputs 0 and 1 throw
            // NotExistingOutputException.
            GetInputValue(Inputs[INPUT_CHARACTER_INDEX], ref _character, canvas);
            GetInputValue(Inputs[INPUT_IS_TEAM_INDEX], ref _isTeam, canvas);
            GetInputValue(Inputs[INPUT_ATTRIBUTE_INDEX], ref _attribute, canvas);

            if (output == OUTPUT_ATTRIBUTE_INDEX)
            {
                return CastValue<T>(_attribute);
            }

            throw new NotExistingOutputException(GetID, output);
        }
    }
}
