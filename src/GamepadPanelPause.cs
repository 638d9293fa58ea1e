/*
 * A pause panel that is shown and hidden explicitly; on Show it stores the previous CurrentPanel,
 * and on Hide it hands control back to it.
 */
using RG.Core;
using RG.Lanterix.Menu;
using RG.Lanterix.Survival;
using UnityEngine;

public class GamepadPanelPause : GamepadPanel {

    GamepadPanel _previousPanel;

    /// <summary>
    /// Assigns the field directly, so enabling runs no refresh or selection and does not take
    /// CurrentPanel.
    /// </summary>
    protected override void OnEnable() {
        _interactable = false;
    }

    public void Hide() {
        Interactable = false;
        if (_previousPanel != null) {
            _previousPanel.Interactable = true;
            CurrentPanel = _previousPanel;
            HandCursor.Instance.RegisterGamepadPanel(_previousPanel);
        }
        HandCursor.Instance.UnRegisterGamepadPanel(this);
    }

    /// <summary>
    /// The previous panel is captured before CurrentPanel is overwritten, so Hide can restore it.
    /// </summary>
    public void Show() {
        _previousPanel = CurrentPanel;
        if (_previousPanel != null) {
            _previousPanel.Interactable = false;
            HandCursor.Instance.UnRegisterGamepadPanel(_previousPanel);
        }
        CurrentPanel = this;
        Interactable = true;
        HandCursor.Instance.RegisterGamepadPanel(this);
    }

    /// <summary>
    /// Cancel only toggles pause while this panel is current.
    /// </summary>
    public override void Cancel() {
        if (CurrentPanel == this) {
            BasePauseMenu.Instance.TogglePauseGame();
        }
    }
}
