/*
 * Flow node, offered only in the end-game canvas, that shows a chosen visual for every listed
 * character still alive. It holds a list of CharacterVisuals entries, each pairing a Character
 * with a VisualsData and the VisualId to display. Execute matches each character currently in the
 * game against the entries by ID. For living ones, it sets that entry's VisualsData to show its
 * VisualId; entries for dead or absent characters are left untouched. Flow then passes to the next
 * node.
 */
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that shows all live character visuals.
    /// </summary>
    [Node(false, "Utility Nodes/Show All Live Character Visuals Node", new[]
    {
        typeof(EndGameCanvas)
    })]
    public class ShowAllLiveCharacterVisualsNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_showAllLiveCharacterVisualsNode";
        public override string GetID { get { return ID; } }

        #endregion
        #region Serialized private fields
        
        // The configured pairs. An empty list makes Execute change nothing and just pass flow on.
        [SerializeField]
        private List<CharacterVisuals> _characterVisuals = new List<CharacterVisuals>();
        
        #endregion
        
        #region Private fields
        
        private const string NODE_NAME = "Show Live Characters Visuals Node";

        private const string FLOW_OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        
        #endregion

        #region Private const fields

        /// <summary>
        /// Input that executes node
        /// </summary>
        private const int FLOW_INPUT_INDEX = 0;

        private const int FLOW_OUTPUT_INDEX = 0;
        #endregion

        public override Node Create(Vector2 pos)
        {
            ShowAllLiveCharacterVisualsNode node = CreateInstance<ShowAllLiveCharacterVisualsNode>();

            // Width is the literal 400 rather than a size constant; height is the shared 40.
            node.rect = new Rect(pos.x, pos.y, 400, Constants.NODE_SIZE_40);
            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            ShowAllLiveCharacterVisualsNode node = (ShowAllLiveCharacterVisualsNode) Create(rect.position + new Vector2(20f, 20f));
            // List<T> is a reference type, so the copy shares this exact list and edits made
            // through either node affect both.
            node._characterVisuals = _characterVisuals;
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
        
        public override void Execute(NodeCanvas canvas)
        {
            // The outer loop walks the characters in game. GetCharacterList() is called again on
            // each check rather than stored once.
            for (int i = 0; i < CharacterManager.Instance.GetCharacterList().CharactersInGame.Count; i++)
            {
                for (int j = 0; j < _characterVisuals.Count; j++)
                {
                    // Matching is by the Character.ID string, so an entry matches any in-game
                    // character with that ID.
                    string id = _characterVisuals[j].Character.ID;
                    // Both conditions are needed. A dead character's entry is skipped, and its
                    // VisualsData keeps whatever it showed before.
                    if (CharacterManager.Instance.GetCharacterList().CharactersInGame[i].ID.Equals(id) &&
                        CharacterManager.Instance.GetCharacterList().CharactersInGame[i].RuntimeData.IsAlive())
                    {
                        // Entries are visited in list order. If entries A then B both match and
                        // share one VisualsData, B's VisualsId is the one left displayed.
                        _characterVisuals[j].VisualsData.RuntimeData.VisualToDisplay = _characterVisuals[j].VisualsId;
                    }
                }
            }

            CheckAreAllFlowOutputsConnected();
            // Index 0 is the flow output, the same value as FLOW_OUTPUT_INDEX.
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
        
        // Marked Serializable so Unity can store the list entries with the node.
        [Serializable]
        public class CharacterVisuals
        {
            public Survival.Character Character;
            public VisualsData VisualsData;
            public VisualId VisualsId;
        }
    }
}
