/*
 * Abstract base for flow event nodes. It names the standard "In" input and "Out" output, both at
 * port index 0, and draws headers in brown. Both header styles are built lazily from the
 * framework's node box styles and cached, one field per style.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using UnityEngine;

public abstract class FlowNode : RG.Lanterix.EventEditor.EventNode
{
    #region Constants
    protected const string INPUT_IN_NAME = "In";
    protected const string OUTPUT_OUT_NAME = "Out";
    protected const int INPUT_IN_INDEX = 0;
    protected const int OUTPUT_OUT_INDEX = 0;
    #endregion

    #region Private fields
    private GUIStyle _headerBox;
    private GUIStyle _headerBoxBold;
    #endregion

    protected FlowNode() { }

    #region Properties
    protected override GUIStyle HeaderBox
    {
        get
        {
            // A style whose background texture has been lost is rebuilt rather than reused, so the
            // brown texture is reloaded on the next draw.
            if(_headerBox == null || _headerBox.normal.background == null)
            {
                _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                _headerBox.normal.textColor = NodeEditorGUI.NE_TextColor;
                _headerBox.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_Brown.png");
            }

            return _headerBox;
        }
    }

    protected override GUIStyle HeaderBoxBold
    {
        get
        {
            if(_headerBoxBold == null || _headerBoxBold.normal.background == null)
            {
                _headerBoxBold = new GUIStyle(NodeEditorGUI.nodeBoxBold);
                _headerBoxBold.normal.textColor = NodeEditorGUI.NE_TextColor;
                _headerBoxBold.normal.background = ResourceManager.LoadTexture("Textures/NE_Box_Brown.png");
            }
            
            return _headerBoxBold;
        }
    }
    #endregion
}
