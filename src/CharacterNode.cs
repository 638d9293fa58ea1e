/*
 * Abstract base for character event nodes. It supplies warning texts that subclasses can log when
 * a character, list, status, attribute, need or port connection is missing. It also gives these
 * nodes brown headers in plain and bold form. Each header style is copied from the framework's
 * node box style on first use, given the editor text colour and the brown texture, then cached in
 * its own field.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EventEditor;
using UnityEngine;

public abstract class CharacterNode : EventNode
{
    #region Constants
    /// <summary>
    /// Protected, so every subclass uses the same wording for each missing setting.
    /// </summary>
    protected const string CHARACTER_NOT_SET_MESSAGE = "Character is not set!";
    protected const string CHARACTER_LIST_NOT_SET_MESSAGE = "Character list is not set!";
    protected const string INPUT_NOT_CONNECTED_MESSAGE = "Input is not connected";
    protected const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";
    protected const string STATUS_NOT_SET_MESSAGE = "Status is not set!";
    protected const string ATTRIBUTE_NOT_SET_MESSAGE = "Attribute is not set!";
    protected const string NEED_NOT_SET_MESSAGE = "Need is not set!";
    #endregion

    #region Private fields
    private GUIStyle _headerBox;
    private GUIStyle _headerBoxBold;
    #endregion

    protected CharacterNode() {  }

    #region Properties
    protected override GUIStyle HeaderBox
    {
        get
        {
            // A null background, as after Unity destroys the loaded texture, also forces a
            // rebuild, so the header never draws without its texture.
            if (_headerBox == null || _headerBox.normal.background == null)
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
            if (_headerBoxBold == null || _headerBoxBold.normal.background == null)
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
