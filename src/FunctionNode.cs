/*
 * Abstract base for function event nodes whose headers use a light blue texture instead of the
 * brown one. Each style is copied from the framework's node box style, recoloured with the editor
 * text colour, and cached until it or its background is null.
 */
using NodeEditorFramework; 
using NodeEditorFramework.Utilities;
using UnityEngine; 

public abstract class FunctionNode : RG.Lanterix.EventEditor.EventNode
{
    #region Private fields
    private GUIStyle _headerBox;
    private GUIStyle _headerBoxBold;
    #endregion

    protected FunctionNode () { }

    #region Properties
    protected override GUIStyle HeaderBox
    {
        get
        {
            if(_headerBox == null || _headerBox.normal.background == null)
            {
                _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                _headerBox.normal.textColor = NodeEditorGUI.NE_TextColor;
                _headerBox.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_LightBlue.png");
            }

            return _headerBox;
        }
    }

    protected override GUIStyle HeaderBoxBold
    {
        get
        {
            // Same rebuild rule as the plain header: a null cache or a lost texture both trigger a
            // fresh copy.
            if(_headerBoxBold == null || _headerBoxBold.normal.background == null)
            {
                _headerBoxBold = new GUIStyle(NodeEditorGUI.nodeBoxBold);
                _headerBoxBold.normal.textColor = NodeEditorGUI.NE_TextColor;
                _headerBoxBold.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_LightBlue.png");
            }
            
            return _headerBoxBold;
        }
    }
    #endregion
}
