/*
 * Abstract base for event nodes whose normal and bold header styles are drawn with a yellow box
 * texture and black text. Each style is built on first access, cached in its own field and reused
 * after that.
 */
using NodeEditorFramework;
using RG.Lanterix.Survival;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public abstract class CalculationNode : EventNode
    {
        private GUIStyle _headerBox;
        private GUIStyle _headerBoxBold;

        protected CalculationNode() { }

        protected override GUIStyle HeaderBox
        {
            get
            {
                // The style is also rebuilt when its background texture has become null, so a lost
                // texture is reloaded on the next access instead of the header drawing without it.
                if (_headerBox == null || _headerBox.normal.background == null)
                {
                    // Built as a copy of the shared framework style, so changing the colour and
                    // background here leaves nodeBox as it was.
                    _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                    _headerBox.normal.textColor = Color.black;
                    _headerBox.normal.background =
                        NodeEditorFramework.Utilities.ResourceManager.LoadTexture("Textures/NE_Box_Yellow.png");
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
                    _headerBoxBold.normal.textColor = Color.black;
                    _headerBoxBold.normal.background =
                        NodeEditorFramework.Utilities.ResourceManager.LoadTexture("Textures/NE_Box_Yellow.png");
                }
                return _headerBoxBold;
            }
        }
    }
}
