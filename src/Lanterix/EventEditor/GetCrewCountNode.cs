/*
 * Legacy crew counter, listed under "Legacy" in the node menu. It returns the number of live
 * characters or of all characters, plus a second output giving that number minus one. The single
 * "Alive only" Bool input is read into the serialized flag on each request, and Duplicate copies
 * the flag to the new node.
 */
using System;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(true, "Legacy/Get Crew Count Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]

    public class GetCrewCountNode : CharacterNode
    {
        public const string Id = "getCrewCountNode";

        // Starts true, so the live count is used unless the input supplies false; saved with the
        // node.
        [SerializeField]
        private bool _aliveCharactersOnly = true;

        private const int INPUT_INDEX = 0;
        private const string INPUT_NAME = "Alive only";
        private const int OUTPUT_OUT_INDEX = 0;
        // Output 1 is the index output, created second in Create after the count output.
        private const int OUTPUT_COUNT_INDEX_INDEX = 1;
        private const string OUTPUT_NAME = "Count";
        private const string INDEX_NAME = "Index";
        private const string NODE_NAME = "Get Crew Count";

        public override string GetID { get { return Id; } }

        public override Node Create(Vector2 pos)
        {
            GetCrewCountNode node = CreateInstance<GetCrewCountNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 40);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_NAME, "Bool");
            node.CreateOutput(OUTPUT_NAME, "Int");
            node.CreateOutput(INDEX_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetCrewCountNode node = (GetCrewCountNode)Create(rect.position + new Vector2(20, 20));
            node._aliveCharactersOnly = _aliveCharactersOnly;

            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Each branch reads the input itself, so whichever output is requested sees the
            // current value.
            if (output == OUTPUT_OUT_INDEX)
            {
                GetInputValue(Inputs[INPUT_INDEX], ref _aliveCharactersOnly, canvas);

                if (_aliveCharactersOnly)
                {
                    return CastValue<T>(CharacterManager.Instance.GetCharacterList().GetLiveCharactersCount());
                }
                else
                {
                    // With the flag off, the count comes from GetCharacterCount instead of the
                    // live count.
                    return CastValue<T>(CharacterManager.Instance.GetCharacterList().GetCharacterCount());
                }
            }
            else if (output == OUTPUT_COUNT_INDEX_INDEX)
            {
                GetInputValue(Inputs[INPUT_INDEX], ref _aliveCharactersOnly, canvas);

                if (_aliveCharactersOnly)
                {
                    // The index is the count minus one: 5 live characters gives 4, and an empty
                    // crew gives -1.
                    return CastValue<T>(CharacterManager.Instance.GetCharacterList().GetLiveCharactersCount() - 1);
                }
                else
                {
                    return CastValue<T>(CharacterManager.Instance.GetCharacterList().GetCharacterCount() - 1);
                }
            }

            // Reached only when the output is neither 0 nor 1.
            throw new NodeOutputNotFoundException(output, Id);
        }
    }
}
