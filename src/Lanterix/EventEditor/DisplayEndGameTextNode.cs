/*
 * Flow node, offered only on end-game canvases, that builds a localized text and hands it to the
 * end-of-game view under the chosen text id. Execute reads the term, character and item inputs in
 * their fixed slot order. It packs them with the extra variable inputs into a TEXT
 * EventContentData, whose translation fills in those values. It displays the result and then runs
 * the node on its single Flow output. Variable inputs are added after the four fixed inputs, and
 * GetLocalVariables turns each one into an int.
 */
using I2.Loc;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Core.SaveSystem;
using RG.Lanterix.Survival;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Functions/Display End Game Text", new System.Type[] { typeof(EndGameEditor.EndGameCanvas) })]
    public class DisplayEndGameTextNode : LanterixNode
    {
        public const string ID = "EGC_DisplayEndGameText";
        public override string GetID => ID;

        // These indices match the order in which Create adds the inputs: flow 0, term 1, character
        // 2, item 3. Changing that order in Create means changing these too.
        private const int FLOW_INPUT_INDEX = 0;
        private const int TEXT_INPUT_INDEX = 1;
        private const int CHARACTER_INPUT_INDEX = 2;
        private const int ITEM_INPUT_INDEX = 3;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string NODE_NAME = "Display end game text";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string TEXT_INPUT_NAME = "Term";
        private const string CHARACTER_INPUT_NAME = "Character";
        private const string ITEM_INPUT_NAME = "Item";
        // Inputs at this index or above are the added variable inputs. Below it are the four fixed
        // inputs, which variable removal never touches.
        private const int OFFSET = 4; //mandatory inputs = flow + strings count

        [SerializeField] private LocalizedString _text = null;
        [SerializeField] private Character _character = null;
        [SerializeField] private IItem _item = null;
        // Number used in the next variable input's name. It is serialized, so names go on from the
        // same count after reload.
        [SerializeField] private int _counter = 0;
        bool _showTermProperty = false;

        [SerializeField] private EndGameTextId _textId;
        
        string _termButtonMessage = "Show";

        public override Node Create(Vector2 pos)
        {
            DisplayEndGameTextNode node = CreateInstance<DisplayEndGameTextNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 105);
            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(TEXT_INPUT_NAME, "LocalizedString");
            node.CreateInput(CHARACTER_INPUT_NAME, CHARACTER_INPUT_NAME);
            node.CreateInput(ITEM_INPUT_NAME, ITEM_INPUT_NAME);
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used. The copy is placed 20 units right and down from this
            // node and gets only the four fixed inputs, not any added variable inputs.
            DisplayEndGameTextNode node = (DisplayEndGameTextNode)Create(rect.position + new Vector2(20f, 20f));
            node._text = _text;
            node._character = _character;
            node._item = _item;
            node._textId = _textId;

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {

        }
        
        // Inputs are named from the counter, "Var 0", "Var 1" and so on, and take the
        // ObjectConnection type.
        private void AddNewVariable()
        {
            CreateInput("Var " + _counter, ObjectConnection.ID);
            _counter++;
        }
        
        private void RemoveVariable()
        {
            // Only the newest variable input is removed, and the counter goes back down, so the
            // next input added gets the removed name again.
            if (Inputs.Count > OFFSET)
            {
                // Remove last input
                Inputs[Inputs.Count - 1].Delete();
                _counter--;
            }
        }

        protected override void OnNodeValidate()
        {

        }

        // Returns null, not an empty list, when there are no variable inputs. Otherwise it returns
        // one int per variable input, in input order, so list position i stands for input OFFSET +
        // i. For example, a Bool true followed by an Int 7 gives [1, 7].
        private System.Collections.Generic.List<int> GetLocalVariables(NodeCanvas canvas)
        {
            if (Inputs.Count > OFFSET)
            {
                var list = new System.Collections.Generic.List<int>(Inputs.Count - OFFSET);
                
                for (int i = OFFSET; i < Inputs.Count; i++)
                {
                    // The conversion is chosen by the type of the connected output, so every
                    // variable input has to be connected when this runs.
                    if (Inputs[i].connection.typeID == "Bool")
                    {
                        bool tempBool = false;
                        GetInputValue(Inputs[i], ref tempBool, canvas);
                        list.Add(System.Convert.ToInt32(tempBool));
                    }
                    else if (Inputs[i].connection.typeID == "Int")
                    {
                        int tempInt = 0;
                        GetInputValue(Inputs[i], ref tempInt, canvas);
                        list.Add(tempInt);
                    }
                    else if (Inputs[i].connection.typeID == "PlayerDecision")
                    {
                        PlayerDecision tempInt = null;
                        GetInputValue(Inputs[i], ref tempInt, canvas);
                        // A PlayerDecision contributes the number of the choice it holds.
                        list.Add(tempInt.ChoosenNumber);
                    }
                    else
                    {
                        // Any other connection type still takes up a slot, as -1, so the later
                        // values stay at their positions.
                        list.Add(-1);
                        Debug.LogError("Error in DisplayTextNode - wrong connection!!!");
                    }
                }
                return list;
            }

            return null;
        }
        
        public override void Execute(NodeCanvas canvas)
        {
            CheckAreAllFlowOutputsConnected();

            // The fields are passed by ref, so values from the inputs are written over the ones
            // stored on the node.
            GetInputValue(Inputs[TEXT_INPUT_INDEX], ref _text, canvas);
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[ITEM_INPUT_INDEX], ref _item, canvas);
            
            // Content object built only to get the translated text, filled with the term,
            // character, item and local variables.
            EventContentData mock = new EventContentData(EventContentData.EEventContentType.TEXT, _text);
            mock.Character = _character;
            mock.Item = _item;
            mock.LocalVariablesInts = GetLocalVariables(canvas);
            
            string Text = mock.GetTranslatedText();

            // Shown through the singleton view manager under the text id set on this node.
            EndOfGameViewManager.Instance.DisplayText(_textId, Text);
            
            //execute next node
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
