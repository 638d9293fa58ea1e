/*
 * Appends one item to a list that arrives over a connection, then hands the same list on. When
 * flow reaches Execute, the node reads the list and the item from its inputs, appends the item and
 * keeps the list in _list. It then runs the node wired to its flow output. GetValue only serves
 * the list output and returns whatever _list holds, so a downstream reader sees the list with the
 * item only once Execute has run. Nothing is read again at GetValue time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    /// <summary>
    /// Offered under the Calculation menu path, and only on the canvas types listed here.
    /// </summary>
    [Node (false, "Calculation/Add To List Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(EndGameCanvas),
            typeof(ConditionEvent),
        })]
    public class AddToListNode : LanterixNode
        {
        // Inputs and outputs are counted separately, so flow input and flow output both sit at
        // index 0. The list and item inputs take indices 1 and 2 because Create adds them in that
        // order after the flow input; reordering the Create calls means changing these constants
        // too.
        private const int FLOW_INPUT_INDEX = 0;
        private const string FLOW_INPUT_NAME = "Add to list";
        private const int FLOW_OUTPUT_INDEX = 0;
        private const string FLOW_OUTPUT_NAME = "Out";
        private const string LIST_OUTPUT_NAME = "List with addition";
        private const string LIST_INPUT_NAME = "List";
        private const string ITEM_INPUT_NAME = "Item to add";
        private const int LIST_INPUT_INDEX = 1;
        private const int LIST_OUTPUT_INDEX = 1;
        private const int ITEM_INPUT_INDEX = 2;
        private const string NODE_NAME = "Add to list";

        public const string ID = "PE_AddToListListNode";

        public override string GetID { get { return ID; } }

        // Holds the list read on the last Execute, which GetValue and ToString read; it is not
        // serialized and stays unset until Execute has run.
        private IList _list;

        public override Node Create (Vector2 pos)
            {
            AddToListNode node = CreateInstance<AddToListNode> ();
            node.rect = new Rect (pos.x, pos.y, 220, 50);
            node.name = NODE_NAME;
            node.CreateMutliInput (FLOW_INPUT_NAME, "Flow");
            node.CreateInput (LIST_INPUT_NAME, ListConnection.ID);
            node.CreateInput (ITEM_INPUT_NAME, ObjectConnection.ID);

            node.CreateOutput (FLOW_OUTPUT_NAME, "Flow");
            node.CreateOutput (LIST_OUTPUT_NAME, ListConnection.ID);

            return node;
            }

        public override Node Duplicate (Vector2 pos)
            {
            // The copy comes from Create, so it gets fresh ports, and it is placed 20 units right
            // and down of this node; pos is not used.
            return Create (rect.position + new Vector2 (20, 20));
            }

        protected override void NodeGUI ()
            {
            }

        protected override void OnNodeValidate ()
            {
            }

        public override T GetValue<T> (int output, NodeCanvas canvas)
            {
            // Only output 1, the list, carries a value; asking for the flow output or any other
            // index throws.
            if (output != LIST_OUTPUT_INDEX)
                {
                throw new NodeOutputNotFoundException(output, ID);
                }

            return CastValue<T>(_list);
            }

        public override void Execute (NodeCanvas canvas)
            {
            CheckAreAllFlowOutputsConnected();
            _list = GetInputValue<IList> (Inputs[LIST_INPUT_INDEX], canvas);
            object obj = GetInputValue<object> (Inputs[ITEM_INPUT_INDEX], canvas);
            // IList.Add works on the list object that came from the input, and that same object is
            // what GetValue later returns.
            _list.Add (obj);

            // Control passes to the node across the Out port only after the append, so that node
            // and anything it reads already see the item in the list.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }

        public override string ToString ()
            {
            // Shows the number of elements in the list from the last Execute.
            return _list.Count.ToString ();
            }
        }
    }
