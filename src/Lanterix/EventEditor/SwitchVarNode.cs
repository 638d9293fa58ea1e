/*
 * Defines a switch node whose case values come from Variable objects rather than literals. Execute
 * reads an int from the value input, compares it with each variable's value cast to int, and runs
 * the flow output paired with the first match, or else the Default output. Outputs are the case
 * flows first, then Default at Count - 2 and an Int Result at Count - 1, and GetValue returns the
 * input value through Result. Only the INT type is handled; any other _type throws.
 */
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using UnityEngine.Assertions;
using Variable = RG.Lanterix.EventEditor.Variable;

namespace RG.Lanterix.EventEditor {
    [Serializable]
    [Node(false, "Flow Nodes/Switch Var Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas)
    })]
    public class SwitchVarNode : FlowNode {
        public const string ID = "PE_SwitchVarNode";
        private const string NODE_NAME = "Switch Var";
        private const string INPUT_VALUE_NAME = "Value";
        private const string OUTPUT_DEFAULT_NAME = "Default";
        private const string OUTPUT_CHOICE_NAME = "Choice";
        private const string OUTPUT_RESULT_NAME = "Result";
        private const int INPUT_VALUE_INDEX = 1;
        private const int OUTPUT_DEFAULT_INDEX = 0;

        [SerializeField]
        private int _inputIntValue;

        // These are the case variables. _values[i] pairs with Outputs[i], so the list count must
        // match the number of case outputs placed ahead of Default.
        [SerializeField]
        private List<Variable> _values;

        [SerializeField]
        private EValueType _type;

        [SerializeField]
        private EValueType _lastType;
        
        [SerializeField]
        private string _typeConnection = String.Empty;

        [SerializeField]
        private bool _created;

        [NonSerialized]
        private bool _isBeingDuplicated;

        [SerializeField]
        private int _lastOutputsCount;

        public override string GetID { get { return ID; } }

        public override Node Create(Vector2 pos) {
            SwitchVarNode innerSwitchNode = CreateInstance<SwitchVarNode>();
            innerSwitchNode.rect = new Rect(pos.x, pos.y, 200, 150);
            innerSwitchNode.name = NODE_NAME;
            // Starts with a single null case slot paired with Element 1, so a variable must be
            // assigned before Execute compares it.
            innerSwitchNode._values = new List<Variable> {null};
            innerSwitchNode._type = EValueType.INT;
            innerSwitchNode._lastType = EValueType.INT;
            innerSwitchNode._created = false;
            innerSwitchNode._isBeingDuplicated = false;
            innerSwitchNode._lastOutputsCount = 1;
            
            innerSwitchNode.CreateMutliInput(INPUT_IN_NAME, "Flow");
            innerSwitchNode.CreateInput(INPUT_VALUE_NAME, "Int");
            innerSwitchNode.CreateOutput("Element 1", "Flow");
            innerSwitchNode.CreateOutput(OUTPUT_DEFAULT_NAME, "Flow");
            innerSwitchNode.CreateOutput(OUTPUT_RESULT_NAME, "Int");

            return innerSwitchNode;
        }

        public override Node Duplicate(Vector2 pos) {
            SwitchVarNode innerSwitchNode = CreateInstance<SwitchVarNode>();
            innerSwitchNode.rect = new Rect(pos.x, pos.y, 200, 150);
            innerSwitchNode.name = NODE_NAME;
            // The list is new but holds the same Variable references, so both nodes share the case
            // variables themselves.
            innerSwitchNode._values = new List<Variable>(_values);
            innerSwitchNode._type = _type;
            innerSwitchNode._lastType = _lastType;
            innerSwitchNode._created = _created;
            innerSwitchNode._isBeingDuplicated = true;
            innerSwitchNode._typeConnection = _typeConnection;
            innerSwitchNode._lastOutputsCount = _lastOutputsCount;

            innerSwitchNode.CreateInput(INPUT_IN_NAME, "Flow");
            innerSwitchNode.NodeEnable();

            return innerSwitchNode;
        }

        private void SetProperties() { }

        private bool ShouldCreateKnobs() { return false; }

        private void RemoveConnections() { }

        private void CreateKnobs() { }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        public override T GetValue<T>(int output, NodeCanvas canvas) {
            // Only the Result output at Count - 1 yields a value; any other index throws.
            if (output != Outputs.Count - 1) {
                throw new NotExistingOutputException(GetID, Outputs.Count - 1);
            }

            if (_type == EValueType.INT) {
                GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _inputIntValue, canvas);
                return CastValue<T>(_inputIntValue);
            }

            throw new ArgumentOutOfRangeException();
        }

        public override void Execute(NodeCanvas canvas) {
            switch (_type) {
                case EValueType.INT : {
                        GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _inputIntValue, canvas);

                        for (int i = 0; i < _values.Count; i++) {
                            // Each variable's value is read at execution time and cast to int, so
                            // it must yield an int. For example, an input of 4 checked against
                            // variables holding 2 and 4 runs Outputs[1].
                            if (_inputIntValue == (int) _values[i].GetValue()) {
                                if (Outputs[i].isConnected) {
                                    Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>()
                                        .ExecuteWithErrorHandling(canvas);
                                    return;
                                }
                                // A matched case whose output is unconnected throws rather than
                                // using Default.
                                throw new NotConnectedOutputException(GetID, i);
                            }
                        }

                        break;
                    }
                default: throw new ArgumentOutOfRangeException();
            }

            // Falls back to Default only when no variable matched; with one case, Count is 3 and
            // Default is Outputs[1].
            if (Outputs[Outputs.Count - 2].isConnected) {
                Outputs[Outputs.Count - 2]
                    .GetCustomNodeAcrossConnection<LanterixNode>()
                    .ExecuteWithErrorHandling(canvas);
            }
            else {
                throw new NotConnectedOutputException(GetID, Outputs.Count - 2);
            }
        }
    }
}
