/*
 * Condition node that reports whether an object input is null. Create builds one object input and
 * one bool output. Duplicate is a fresh Create offset by (20, 20), since the node keeps no fields
 * to copy. GetValue reads the input into a local on each call and tests that local.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, CONDITION_NODE_PATH + NODE_NAME, new System.Type[]
    {
        typeof(Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class IsNullNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_IsNullNode";

        private const int OUTPUT_RESULT_INDEX = 0;
        private const int INPUT_OBJECT_INDEX = 0;

        private const string NODE_NAME = "Is Null Node";
        private const string INPUT_OBJECT_NAME = "Object";
        private const string INPUT_RESULT_NAME = "Result";

        #endregion constant

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            IsNullNode node = CreateInstance<IsNullNode>();
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 100,
                                 85);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
            node.CreateOutput(INPUT_RESULT_NAME, BOOL_CONNECTION);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // There is no stored state to carry over, so a new node at the offset position is a
            // full copy.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_RESULT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Object here is UnityEngine.Object. The local starts as null, so if the read leaves
            // it unchanged the result is true.
            Object o = null;
            GetInputValue<Object>(Inputs[INPUT_OBJECT_INDEX], ref o, canvas);

            // Unity's == on UnityEngine.Object also returns true for destroyed objects, so a
            // destroyed object reads as null.
            return CastValue<T>(o == null);
        }

        #endregion NodeEditorFramework
    }
}
