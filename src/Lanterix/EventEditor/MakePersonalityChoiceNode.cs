/*
 * Implements a flow node that shifts one need of every living character according to how that
 * character feels about a chosen personality profile. Execute reads the increase and decrease
 * amounts from their inputs and applies UpdateNeed to each live character. It then runs the node
 * on the first flow output. The profile and the need are serialized settings only and have no
 * input ports.
 */
using RG.Lanterix.Survival;
using NodeEditorFramework;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Player Input/Make Personality Choice Node",
        new[]{
            typeof(SurvivalEvent)
        })]
    public class MakePersonalityChoiceNode : PlayerDecisionNode
    {
        private const string ID = "EE_MakePersonalityChoiceNode";

        private const string INPUT_INCREASE_AMOUNT_NAME = "Increase";
        private const string INPUT_DECREASE_AMOUNT_NAME = "Decrease";

        //Input indexs
        private const int INPUT_INCREASE_AMOUNT_INDEX = 1;
        private const int INPUT_DECREASE_AMOUNT_INDEX = 2;

        private const string NODE_NAME = "Make Personality Choice";

        [SerializeField]
        private float _increaseAmount;

        [SerializeField]
        private float _decreaseAmount;

        [SerializeField]
        private PersonalityProfile _personality;

        [SerializeField]
        private CharacterNeed _need;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            MakePersonalityChoiceNode node = CreateInstance<MakePersonalityChoiceNode>();
            node.rect = new Rect(pos.x, pos.y, 225, 160);
            node.name = NODE_NAME;

            // The inherited flow input comes first, so Increase and Decrease take input indices 1
            // and 2.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_INCREASE_AMOUNT_NAME, "Float");
            node.CreateInput(INPUT_DECREASE_AMOUNT_NAME, "Float");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Unlike the system nodes, this copies all four settings, including profile and need.
            // The copy is placed 20,20 from this node and pos is unused.
            MakePersonalityChoiceNode node = (MakePersonalityChoiceNode)Create(rect.position + new Vector2(20, 20));
            node._increaseAmount = _increaseAmount;
            node._decreaseAmount = _decreaseAmount;
            node._personality = _personality;
            node._need = _need;
            return node;
        }

        protected override void OnNodeValidate()
        {
            
        }

        protected override void NodeEnable()
        {
            
        }

        protected override void NodeGUI()
        {
            
        }

        public override void Execute(NodeCanvas canvas)
        {
            //
            // Get Inputs
            //
            GetInputValue(Inputs[INPUT_INCREASE_AMOUNT_INDEX], ref _increaseAmount, canvas);
            GetInputValue(Inputs[INPUT_DECREASE_AMOUNT_INDEX], ref _decreaseAmount, canvas);

            //
            // Make Choice
            // - Change Needs
            //
            List<Character> characters = CharacterManager.Instance.GetCharacterList().GetLiveCharacters();
            // Only characters returned by GetLiveCharacters are changed. An empty list leaves
            // every need untouched, and flow still continues.
            for(int i = 0; i < characters.Count;i++)
            {
                UpdateNeed(characters[i]);
            }

            //
            // Execute next node
            //
            CheckAreAllFlowOutputsConnected();

            // Output 0 is the single Out flow port created in Create.
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        // Maps the character's attitude to a signed delta and applies that delta to the need
        // identified by _need.Id.
        private void UpdateNeed(Character character)
        {
            float personalityValue = 0f;

            // Example with increase 5 and decrease 3: a POSITIVE character gets +5, a NEGATIVE one
            // gets -3, and any other attitude gets 0.
            switch (character.StaticData.GetAttitudeTowardsPersonalityProfile(_personality))
            {
                case AttitudeTowardsPersonalityProfile.POSITIVE:
                    personalityValue = _increaseAmount;
                    break;
                case AttitudeTowardsPersonalityProfile.NEGATIVE:
                    // The decrease amount is entered as a positive number and negated here. A
                    // negative entry would therefore raise the need instead.
                    personalityValue = -_decreaseAmount;
                    break;
                default:
                    personalityValue = 0f;
                    break;
            }

            // ChangeNeedValue is called for every live character, including those whose delta is
            // zero.
            character.RuntimeData.ChangeNeedValue(_need.Id, personalityValue);
        }
    }
}
