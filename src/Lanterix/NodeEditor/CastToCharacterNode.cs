/*
 * Passes a value from a generic object input through to an output typed as a character. The node
 * keeps no state. Each GetValue call for output 0 reads the object input afresh and hands it to
 * CastValue for the type the caller asks for. No check or conversion to a character happens in
 * this code beyond that cast.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
    {
    /// <summary>
    /// Offered under the Utility Nodes menu path and limited to the canvas types listed, which
    /// include Goal canvases as well as the event canvases.
    /// </summary>
    [Node (false, "Utility Nodes/Cast To Character Node",
        new Type[] {
            typeof (Goal),
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(EndGameCanvas),
            typeof(ConditionEvent),
        })]
    public class CastToCharacterNode : EventNode
        {
        public const string ID = "PE_CastToCharacter";
        public override string GetID { get { return ID; } }

        private const int INPUT_OBJECT_INDEX = 0;
        private const int OUTPUT_CHARACTER_INDEX = 0;

        private const string INPUT_OBJECT_NAME = "Object";
        private const string OUTPUT_CHARACTER_NAME = "Character";

        private const string NODE_NAME = "Cast To Character";

        public override Node Create(Vector2 pos)
            {
            CastToCharacterNode node = CreateInstance<CastToCharacterNode>();
            // The node is 150 wide and 75 high.
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_OBJECT_NAME, ObjectConnection.ID);
            // The output port's connection type string is "Character", reusing its label.
            node.CreateOutput(OUTPUT_CHARACTER_NAME, OUTPUT_CHARACTER_NAME);
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create 20 units right and down of this node; pos is ignored,
            // and there are no fields to carry over.
            return Create(rect.position + new Vector2(20, 20));
            }

        public override T GetValue<T>(int output, NodeCanvas canvas)
            {
            switch (output)
                {
                case OUTPUT_CHARACTER_INDEX:
                    // The input is read on every call and passed straight to CastValue, so whether
                    // it really is a character is left to that conversion and the caller's T.
                    return CastValue<T>(GetInputValue<object>(Inputs[INPUT_OBJECT_INDEX], canvas));

                default:
                    // Any index other than 0 throws, since the Character output is the only one.
                    throw new NotExistingOutputException(GetID, output);
                }
            }
        }
    }
