/*
 * Value node that returns one localized string picked at random from its inputs. Create gives it
 * two "LocalizedString" inputs named "Term 1" and "Term 2" and one result output; GetValue chooses
 * an input index and reads that input's value.
 */
namespace RG.Lanterix.EventEditor
{
    using I2.Loc;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.NodeEditor;

    using UnityEngine;

    [Node(false, "Text Nodes/Get Random Text Node", 
        new System.Type[] { 
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        })]
    public class GetRandomTextNode : MessageNode
    {
        public const string ID = "EE_GetRandomTextNode";

        [SerializeField]
        private int _inputsCounter;



        private const string INPUT_TERM_NAME = "Term ";
        private const string OUTPUT_RESULT_NAME = "Result";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetRandomTextNode node = CreateInstance<GetRandomTextNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 200);
            node.name = "Get Random Text";
            node.CreateInput(INPUT_TERM_NAME + 1, "LocalizedString");
            node.CreateInput(INPUT_TERM_NAME + 2, "LocalizedString");
            node.CreateOutput(OUTPUT_RESULT_NAME, "LocalizedString");

            return node;
        }

        // The copy is a fresh node from Create, so it starts with the two default inputs and
        // carries over no field values.
        public override Node Duplicate(Vector2 pos)
        { 
            return Create(this.rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != 0)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // The integer overload of Random.Range excludes the upper bound, so every input is
            // equally likely; with two inputs, the index is 0 or 1.
            int index = Random.Range(0, this.Inputs.Count);
            // Starts from an empty string before the chosen input's value is read into it.
            LocalizedString text = string.Empty;

            GetInputValue(this.Inputs[index], ref text, canvas);

            return CastValue<T>(text);
        }
    }
}
