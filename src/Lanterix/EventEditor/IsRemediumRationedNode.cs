/*
 * Editor node that answers, through one bool output, whether a remedium is rationed to a
 * character. Create adds the character input first and the remedium input second, and that order
 * fixes their indices. GetValue reads both inputs into serialized fields, then asks the
 * RationingManager singleton. Duplicate copies both stored references, and the fields persist
 * between evaluations.
 */
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [System.Serializable]
    [Node(false, "Supplies Nodes/Is Remedium Rationed Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]
    /// <summary>
    /// Node that checks whether a remedium is rationed to a character.
    /// </summary>
    public class IsRemediumRationedNode : ResourceNode
    {
        public const string ID = "EE_IsRemediumRationed";

        private const string IS_RATIONED_OUTPUT_NAME = "Is Rationed";
        private const string NODE_NAME = "Get Available Remedium";

        private const string INPUT_REMEDIUM_NAME = "Remedium";
        private const string INPUT_CHARACTER_NAME = "Character";

        // Remedium is index 1 and Character index 0 because Create adds Character first. If the
        // CreateInput calls are swapped without swapping these constants, each input is read into
        // the wrong field.
        private const int INPUT_REMEDIUM_INDEX = 1;
        private const int INPUT_CHARACTER_INDEX = 0;
        private const int IS_RATIONED_OUTPUT_INDEX = 0;

        // Serialized fallback remedium. It is passed by ref to the input read in GetValue, so that
        // read can replace it.
        [SerializeField]
        private Remedium _remedium;

        [SerializeField]
        private Character _character;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            IsRemediumRationedNode node =
               ScriptableObject.CreateInstance<IsRemediumRationedNode>();

            node.rect = new Rect(pos.x, pos.y, 200, 60);

            node.name = NODE_NAME;

            // Both inputs use their label constants as their type strings.
            node.CreateInput(INPUT_CHARACTER_NAME, INPUT_CHARACTER_NAME);
            node.CreateInput(INPUT_REMEDIUM_NAME,INPUT_REMEDIUM_NAME);
            node.CreateOutput(IS_RATIONED_OUTPUT_NAME,
               EventEditorData.BOOL_VALUE_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            IsRemediumRationedNode node = (IsRemediumRationedNode)Create(rect.position + new Vector2(20, 20));
            node._remedium = _remedium;
            node._character = _character;

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void OnNodeValidate()
        {

        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Both inputs are read before the output check, so they are refreshed even when the
            // index is invalid and the call then throws.
            GetInputValue(Inputs[INPUT_CHARACTER_INDEX], ref _character, canvas);
            GetInputValue(Inputs[INPUT_REMEDIUM_INDEX], ref _remedium, canvas);
            if (output == IS_RATIONED_OUTPUT_INDEX)
            {
                // The answer comes entirely from RationingManager.Instance. The node keeps no
                // rationing state of its own.
                return CastValue<T>(
                    RationingManager.Instance.IsRemediumRationedToCharacter(_character, _remedium));
            }
            else
            {
                // Only index 0 exists, so any other output index ends here.
                throw new NodeEditor.NotExistingOutputException(GetID,
                    output);
            }
        }
    }
}
