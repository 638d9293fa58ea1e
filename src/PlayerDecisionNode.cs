/*
 * Abstract base for nodes where the player picks an option, with the standard In/Out port names at
 * index 0. Its light blue headers are cached like those of the other node bases. Its static helper
 * fills any PlayerDecision subtype from the card and option picked and returns the same object, so
 * a subclass can build and complete a decision in one expression.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using UnityEngine;

public abstract class PlayerDecisionNode : RG.Lanterix.EventEditor.EventNode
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

    protected PlayerDecisionNode() { }

    #region Methods
    /// <summary>
    /// Completes a choice node's decision from the card the player picked, null when none was:
    /// WasChosen, and ChoosenNumber as the place of the picked option among the node's options (0
    /// for the first), or -1 when nothing was picked.
    /// </summary>
    protected static T SetPlayerChoice<T>(T decision, RG.Lanterix.Survival.ChoiceCardController card, object picked, params object[] options)
        where T : RG.Lanterix.EventEditor.PlayerDecision
    {
        // WasChosen depends only on the card; picked is not checked here.
        decision.WasChosen = card != null;
        // For example, options {a, b, c} with picked b give 1, while a picked value not among the
        // options gives -1 even though WasChosen is true.
        decision.ChoosenNumber = card != null ? System.Array.IndexOf(options, picked) : -1;
        return decision;
    }
    #endregion

    #region Properties
    protected override GUIStyle HeaderBox
    {
        get
        {
            // Rebuilt when the cached style or its background texture is null.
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
