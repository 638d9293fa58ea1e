/*
 * Gives condition nodes their header look by building two GUI styles on first use. Each style is a
 * copy of the framework's plain or bold node box, with the framework text colour and the
 * NE_Box_Purple texture as its background, and is cached in a field for later reads.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using UnityEngine;

public abstract class ConditionNode : RG.Lanterix.NodeEditor.LanterixNode
{
    private GUIStyle _headerBox;
    private GUIStyle _headerBoxBold;

    protected ConditionNode() { }


    protected override GUIStyle HeaderBox
    {
        get
        {
            // The style is rebuilt when it is missing or when its background texture has gone
            // null, so a lost texture is reloaded on the next read.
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
