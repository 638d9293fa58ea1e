/*
 * Gives message nodes their header look by building two GUI styles on first use and caching them.
 * Each copies the framework's plain or bold node box, takes the framework text colour, and uses
 * the NE_Box_DarkBlue texture as its background. The two getters work the same way and differ only
 * in which framework box they copy.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public abstract class MessageNode : EventNode
    {
        private GUIStyle _headerBox;
        private GUIStyle _headerBoxBold;



        protected MessageNode() { }



        protected override GUIStyle HeaderBox
        {
            get
            {


                // A style that is missing, or whose background has gone null, is rebuilt so the
                // texture is loaded again.
                if (_headerBox == null || _headerBox.normal.background == null)
                {

                    _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                    _headerBox.normal.textColor = NodeEditorGUI.NE_TextColor;
                    _headerBox.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_DarkBlue.png");
                }

                return _headerBox;
            }
        }

        protected override GUIStyle HeaderBoxBold
        {
            get
            {
                if (_headerBoxBold == null || _headerBoxBold.normal.background == null)
                {
                    _headerBoxBold = new GUIStyle(NodeEditorGUI.nodeBoxBold);
                    _headerBoxBold.normal.textColor = NodeEditorGUI.NE_TextColor;
                    _headerBoxBold.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_DarkBlue.png");
                }

                return _headerBoxBold;
            }
        }
    }
}
