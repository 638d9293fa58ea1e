/*
 * Base for expedition event nodes. It caches header styles copied from the framework's plain and
 * bold node boxes and sets only the framework text colour, so the copied background stays.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using UnityEngine;

public abstract class ExpeditionNode : EventNode
{
    private GUIStyle _headerBox;
    private GUIStyle _headerBoxBold;

    protected ExpeditionNode() { }


    protected override GUIStyle HeaderBox
    {
        get
        {
            // Nothing here sets a background, so if the copied node box has none, this style is
            // rebuilt on every read.
            if (_headerBox == null || _headerBox.normal.background == null)
            {
                _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                _headerBox.normal.textColor = NodeEditorGUI.NE_TextColor;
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
            }

            return _headerBoxBold;
        }
    }
}
