/*
 * Defines a deprecated switch node that compares one input value, an int or a string depending on
 * _type, against a list of case values and sends flow to the output paired with the first matching
 * case, or to the Default output when none match. Outputs are laid out as one flow output per
 * case, then Default, then an Int Result output, so case i maps to Outputs[i], Default sits at
 * Count - 2 and Result sits at Count - 1. GetValue exposes the input value through Result, and
 * validation only logs a deprecation notice.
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
    [Node(true, "Legacy/Switch Node Legacy", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas)
    })]
    public class SwitchNodeLegacy : FlowNode {
        public const string ID = "PE_SwitchNodeLegacy";
        private const string NODE_NAME = "Switch";
        private const string INPUT_VALUE_NAME = "Value";
        private const string OUTPUT_DEFAULT_NAME = "Default";
        private const string OUTPUT_CHOICE_NAME = "Choice";
        private const string OUTPUT_RESULT_NAME = "Result";
        // Inputs[0] is the flow multi-input created first, so the value input is at index 1.
        private const int INPUT_VALUE_INDEX = 1;
        private const int OUTPUT_DEFAULT_INDEX = 0;

        // Holds the last string read from the value input; it is only read when _type is STRING.
        [SerializeField]
        private string _inputStringValue;

        [SerializeField]
        private int _inputIntValue;

        // These are the case lists. Entry i of the list that matches _type pairs with Outputs[i],
        // so that list's count must equal the number of case outputs placed before Default.
        [SerializeField]
        private List<string> _stringValues;

        [SerializeField]
        private List<int> _intValues;

        // Chooses which case list and which input field Execute and GetValue use; any value other
        // than INT or STRING makes both methods throw ArgumentOutOfRangeException.
        [SerializeField]
        private EValueType _type;

        // This field and the state fields below it are set in Create and carried over by
        // Duplicate.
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
            SwitchNodeLegacy innerSwitchNode = CreateInstance<SwitchNodeLegacy>();
            // A new node has one case, int 0 (string "Empty"), on Element 1 at index 0, with
            // Default at index 1 and Result at index 2.
            innerSwitchNode.rect = new Rect(pos.x, pos.y, 200, 150);
            innerSwitchNode.name = NODE_NAME;
            innerSwitchNode._stringValues = new List<string> {"Empty"};
            innerSwitchNode._intValues = new List<int> {0};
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
            SwitchNodeLegacy innerSwitchNode = CreateInstance<SwitchNodeLegacy>();
            innerSwitchNode.rect = new Rect(pos.x, pos.y, 200, 150);
            innerSwitchNode.name = NODE_NAME;
            // The case lists are copied into new lists, so editing the copy's cases leaves this
            // node's lists unchanged.
            innerSwitchNode._stringValues = new List<string>(_stringValues);
            innerSwitchNode._intValues = new List<int>(_intValues);
            innerSwitchNode._type = _type;
            innerSwitchNode._lastType = _lastType;
            innerSwitchNode._created = _created;
            innerSwitchNode._isBeingDuplicated = true;
            innerSwitchNode._typeConnection = _typeConnection;
            innerSwitchNode._lastOutputsCount = _lastOutputsCount;

            innerSwitchNode.CreateMutliInput(INPUT_IN_NAME, "Flow");
            // The value input reuses this node's current type ID, and every output is recreated in
            // order with the same name and type, which keeps the case-to-output index mapping
            // intact.
            innerSwitchNode.CreateInput(INPUT_VALUE_NAME, Inputs[INPUT_VALUE_INDEX].typeID);
            foreach (NodeOutput output in Outputs) {
                innerSwitchNode.CreateOutput(output.name, output.typeID);
            }
            innerSwitchNode.NodeEnable();

            return innerSwitchNode;
        }

        private void SetProperties() { }

        private bool ShouldCreateKnobs() { return false; }

        private void RemoveConnections() { }

        private void CreateKnobs() { }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        // After the base validation runs, this only logs an informational deprecation message.
        protected override void OnNodeValidate() {
            base.OnNodeValidate();
            LogMessage("This node is deprecated. Use new version of this node.", EMessageType.INFO);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas) {
            // Only the last output, Result, carries a value; any other index throws, and the
            // exception reports Count - 1.
            if (output != Outputs.Count - 1) {
                throw new NotExistingOutputException(GetID, Outputs.Count - 1);
            }

            if (_type == EValueType.INT) {
                GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _inputIntValue, canvas);
                return CastValue<T>(_inputIntValue);
            }

            if (_type == EValueType.STRING) {
                GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _inputStringValue, canvas);
                return CastValue<T>(_inputStringValue);
            }

            throw new ArgumentOutOfRangeException();
        }

        public override void Execute(NodeCanvas canvas) {
            if (_type == EValueType.INT) {
                GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _inputIntValue, canvas);

                // The first match wins: with cases [3, 5, 3] and an input of 3, Outputs[0] runs
                // and the later duplicate is never reached.
                for (int i = 0; i < _intValues.Count; i++) {
                    if (_inputIntValue == _intValues[i]) {
                        if (Outputs[i].isConnected) {
                            Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>()
                                .ExecuteWithErrorHandling(canvas);
                            return;
                        }
                        // A matching case whose output is unconnected throws instead of falling
                        // through to Default.
                        throw new NotConnectedOutputException(GetID, i);
                    }
                }
            }
            else if (_type == EValueType.STRING) {
                GetInputValue(Inputs[INPUT_VALUE_INDEX], ref _inputStringValue, canvas);

                for (int i = 0; i < _stringValues.Count; i++) {
                    // The string == operator is an ordinal, case-sensitive comparison, so "Empty"
                    // does not match "empty".
                    if (_inputStringValue == _stringValues[i]) {
                        if (Outputs[i].isConnected) {
                            Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>()
                                .ExecuteWithErrorHandling(canvas);
                            return;
                        }
                        throw new NotConnectedOutputException(GetID, i);
                    }
                }
            }
            else {
                throw new ArgumentOutOfRangeException();
            }

            // This is reached only when no case matched; for example, with 2 cases Count is 4, so
            // Outputs[2] is Default.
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
