/*
 * Base class for goal editor nodes that gives them purple header styles. Each style is built
 * lazily from the node editor's box style and rebuilt when its texture is gone.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    public abstract class GoalNode : LanterixNode
    {
        protected const string GOAL_IS_NOT_SET_MESSAGE = "Goal is not set!";

        private GUIStyle _headerBox;
        private GUIStyle _headerBoxBold;

        protected override GUIStyle HeaderBox
        {
            get
            {
                // Rebuilt when it is missing or its background texture reads as null, so the
                // header gets its texture back after that texture has been unloaded.
                if (_headerBox == null || _headerBox.normal.background == null)
                {
                    _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                    _headerBox.normal.textColor = NodeEditorGUI.NE_TextColor;
                    _headerBox.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_Purple.png");
                }

                return _headerBox;
            }
        }

        protected override GUIStyle HeaderBoxBold
        {
            get
            {
                // The same lazy rebuild as HeaderBox, starting from the bold box style but using
                // the same texture.
                if (_headerBoxBold == null || _headerBoxBold.normal.background == null)
                {
                    _headerBoxBold = new GUIStyle(NodeEditorGUI.nodeBoxBold);
                    _headerBoxBold.normal.textColor = NodeEditorGUI.NE_TextColor;
                    _headerBoxBold.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_Purple.png");
                }

                return _headerBoxBold;
            }
        }
    }
}
