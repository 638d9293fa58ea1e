/*
 * Routes flow to one of several outputs by comparing an input value against a list of case values,
 * with a Default output when nothing matches and a Result output that passes the input value on.
 * _type picks which of five value kinds is in use, and so which input field and which case list
 * Execute and GetValue read. Outputs are laid out as one element output per case, then Default at
 * Outputs.Count - 2, then Result at Outputs.Count - 1; entry i of a case list is tied to output i.
 * Create builds one Int case, and Duplicate rebuilds a copy with the same knobs and values.
 */
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [Node(false, "Flow Nodes/Switch Node", new[] {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(ConditionEvent),
    })]
    public class SwitchNode : FlowNode
    {
        public new const string ID = "PE_SwitchNode";
        private const string NODE_NAME = "Switch";
        private const string INPUT_VALUE_NAME = "Value";
        private const string OUTPUT_DEFAULT_NAME = "Default";
        private const string OUTPUT_CHOICE_NAME = "Choice";
        private const string OUTPUT_RESULT_NAME = "Result";

        // The flow input is created first in both Create and Duplicate, so the value input is at
        // index 1.
        private const int INPUT_VALUE_INDEX = 1;
        private const int OUTPUT_DEFAULT_INDEX = 0;

        // Per-kind holders for the last value read from the value input; each is passed by ref to
        // GetInputValue for the kind _type selects.
        [SerializeField]
        private string _inputStringValue;
        [SerializeField]
        private int _inputIntValue;
        [SerializeField]
        private Character _inputCharacterValue;
        [SerializeField]
        private IItem _inputItemValue;
        [SerializeField]
        private CharacterStatus _inputStatusValue;

        // Case lists, one per value kind. Entry i of the list for the current _type is compared
        // against the input and selects Outputs[i]. Create gives the string and int lists one
        // entry each, matching the single element output it creates.
        [SerializeField]
        private List<string> _stringValues;
        [SerializeField]
        private List<int> _intValues;
        [SerializeField]
        private List<Character> _characterValues;
        [SerializeField]
        private List<IItem> _itemValues;
        [SerializeField]
        private List<CharacterStatus> _statusValues;
        // Chooses the value kind. Create sets it to INT, and GetValue and Execute throw
        // ArgumentOutOfRangeException for a value outside the five handled kinds.
        [SerializeField]
        private EValueType _type;

        [SerializeField]
        private EValueType _lastType;
        [SerializeField]
        private string _typeConnection = string.Empty;

        [SerializeField]
        private bool _created;
        // NonSerialized, so it is false on any node loaded from saved data; only Duplicate sets it
        // true.
        [NonSerialized]
        private bool _isBeingDuplicated;
        // Create starts it at 1, the number of element outputs it makes.
        [SerializeField]
        private int _lastOutputsCount;

        public SwitchNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            SwitchNode node = CreateInstance<SwitchNode>();

            node.rect = new Rect(pos.x, pos.y, 200, 150);
            node.name = NODE_NAME;
            // Create fills only the string and int case lists; the character, item and status
            // lists stay null here.
            node._stringValues = new List<string>() { "Empty" };
            node._intValues = new List<int>() { 0 };
            node._type = EValueType.INT;
            node._lastType = EValueType.INT;
            node._created = false;
            node._isBeingDuplicated = false;
            node._lastOutputsCount = 1;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_VALUE_NAME, "Int");
            // Create's layout is Outputs[0] Element 1, Outputs[1] Default, Outputs[2] Result,
            // which puts Default and Result at the Count - 2 and Count - 1 positions Execute and
            // GetValue expect.
            node.CreateOutput("Element 1", "Flow");
            node.CreateOutput(OUTPUT_DEFAULT_NAME, "Flow");
            node.CreateOutput(OUTPUT_RESULT_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Builds the copy directly rather than through Create, since Create would reset the
            // case lists and knob layout to a single Int case. The copy is placed at pos, not
            // offset from this node.
            SwitchNode node = CreateInstance<SwitchNode>();

            node.rect = new Rect(pos.x, pos.y, 200, 150);
            node.name = NODE_NAME;

            // New lists, so editing the copy's cases does not change this node's cases.
            node._stringValues = new List<string>(_stringValues);
            node._intValues = new List<int>(_intValues);
            // A node from Create never sets these three lists, so a null source stays null.
            node._characterValues = _characterValues != null ? new List<Character>(_characterValues) : null;
            node._itemValues = _itemValues != null ? new List<IItem>(_itemValues) : null;
            node._statusValues = _statusValues != null ? new List<CharacterStatus>(_statusValues) : null;

            node._type = _type;
            node._lastType = _lastType;
            node._created = _created;
            // Marks the copy as a duplicate; the flag is not serialized.
            node._isBeingDuplicated = true;
            node._typeConnection = _typeConnection;
            node._lastOutputsCount = _lastOutputsCount;

            // The copy gets the same knobs as this node, so the index-based lookups find them.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            // Uses this node's current value input type, which may differ from the Int type Create
            // sets.
            node.CreateInput(INPUT_VALUE_NAME, Inputs[INPUT_VALUE_INDEX].typeID);
            // Recreates every output in order with the same name and type, so case i still lines
            // up with output i and Default and Result stay last.
            foreach (NodeOutput output in Outputs)
            {
                node.CreateOutput(output.name, output.typeID);
            }

            // Runs the copy's enable hook after its knobs exist.
            node.NodeEnable();

            return node;
        }

        private void SetProperties()
        {
        }

        private bool ShouldCreateKnobs()
        {
            return false;
        }

        private void RemoveConnections()
        {
        }

        private void CreateKnobs()
        {
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only the last output, Result, returns a value; with three outputs, for example, only
            // index 2 is accepted.
            if (output != Outputs.Count - 1)
            {
                throw new NotExistingOutputException(GetID, Outputs.Count - 1);
            }

            // The input is read as the kind _type names, stored in that kind's field, and cast to
            // T with CastValue.
            switch (_type)
            {
                case EValueType.INT:
                    this.GetInputValue<int>(Inputs[INPUT_VALUE_INDEX], ref _inputIntValue, canvas);

                    return CastValue<T>(_inputIntValue);
                case EValueType.STRING:
                    this.GetInputValue<string>(Inputs[INPUT_VALUE_INDEX], ref _inputStringValue, canvas);

                    return CastValue<T>(_inputStringValue);
                case EValueType.CHARACTER:
                    this.GetInputValue<Character>(Inputs[INPUT_VALUE_INDEX], ref _inputCharacterValue, canvas);

                    return CastValue<T>(_inputCharacterValue);
                case EValueType.ITEM:
                    this.GetInputValue<IItem>(Inputs[INPUT_VALUE_INDEX], ref _inputItemValue, canvas);

                    return CastValue<T>(_inputItemValue);
                case EValueType.STATUS:
                    this.GetInputValue<CharacterStatus>(Inputs[INPUT_VALUE_INDEX], ref _inputStatusValue, canvas);

                    return CastValue<T>(_inputStatusValue);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Cases are tested in list order and the first equal entry wins, so a duplicated case
        // value never reaches its later output. A match on an unconnected output throws instead of
        // falling back to Default. Unlike the other flow nodes here, only the output actually
        // taken is checked for a connection.
        public override void Execute(NodeCanvas canvas)
        {
            switch (_type)
            {
                case EValueType.INT:
                    this.GetInputValue<int>(Inputs[INPUT_VALUE_INDEX], ref _inputIntValue, canvas);

                    // Example: _intValues {5, 7} with outputs Element 1, Element 2, Default,
                    // Result; input 7 matches at i = 1 and runs Outputs[1], while input 3 matches
                    // nothing and falls through to Outputs[2], Default.
                    for (int i = 0; i < _intValues.Count; i++)
                    {
                        if (_inputIntValue == _intValues[i])
                        {
                            if (Outputs[i].isConnected)
                            {
                                Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
                            }
                            else
                            {
                                throw new NotConnectedOutputException(GetID, i);
                            }

                            return;
                        }
                    }

                    // No case matched; break leaves the switch so the Default branch below runs.
                    break;

                case EValueType.STRING:
                    this.GetInputValue<string>(Inputs[INPUT_VALUE_INDEX], ref _inputStringValue, canvas);

                    for (int i = 0; i < _stringValues.Count; i++)
                    {
                        // Strings compare by value with ==, so a null input matches only a null
                        // case entry.
                        if (_inputStringValue == _stringValues[i])
                        {
                            if (Outputs[i].isConnected)
                            {
                                Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
                            }
                            else
                            {
                                throw new NotConnectedOutputException(GetID, i);
                            }

                            return;
                        }
                    }

                    break;

                case EValueType.CHARACTER:
                    this.GetInputValue<Character>(Inputs[INPUT_VALUE_INDEX], ref _inputCharacterValue, canvas);

                    for (int i = 0; i < _characterValues.Count; i++)
                    {
                        if (_inputCharacterValue == _characterValues[i])
                        {
                            if (Outputs[i].isConnected)
                            {
                                Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
                            }
                            else
                            {
                                throw new NotConnectedOutputException(GetID, i);
                            }

                            return;
                        }
                    }

                    break;

                case EValueType.ITEM:
                    this.GetInputValue<IItem>(Inputs[INPUT_VALUE_INDEX], ref _inputItemValue, canvas);

                    for (int i = 0; i < _itemValues.Count; i++)
                    {
                        if (_inputItemValue == _itemValues[i])
                        {
                            if (Outputs[i].isConnected)
                            {
                                Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
                            }
                            else
                            {
                                throw new NotConnectedOutputException(GetID, i);
                            }

                            return;
                        }
                    }

                    break;

                case EValueType.STATUS:
                    this.GetInputValue<CharacterStatus>(Inputs[INPUT_VALUE_INDEX], ref _inputStatusValue, canvas);

                    for (int i = 0; i < _statusValues.Count; i++)
                    {
                        if (_inputStatusValue == _statusValues[i])
                        {
                            if (Outputs[i].isConnected)
                            {
                                Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
                            }
                            else
                            {
                                throw new NotConnectedOutputException(GetID, i);
                            }

                            return;
                        }
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Default sits just before Result, at Outputs.Count - 2, however many case outputs
            // there are.
            if (Outputs[Outputs.Count - 2].isConnected)
            {
                Outputs[Outputs.Count - 2].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            else
            {
                throw new NotConnectedOutputException(GetID, Outputs.Count - 2);
            }
        }
    }
}
