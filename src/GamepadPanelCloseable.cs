/*
 * A sub-panel that takes over from masterPanel when shown and hands control back when hidden. It
 * follows a WindowView's shown and hidden events when one is on the object, and follows enable and
 * disable otherwise. It also registers itself with the HandCursor on show and unregisters on hide.
 */
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;

public class GamepadPanelCloseable : GamepadPanel {

    [SerializeField]
    private GamepadPanel masterPanel;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private bool ShowOnEnable = true;

    WindowView wv;

    protected override void Awake() {
        base.Awake();
        wv = GetComponent<WindowView>();
        if (wv != null) {
            wv.onWindowViewShown += OnWindowViewShown;
            wv.onWindowViewHidden += OnWindowViewHidden;
        }
    }

    private void OnDestroy() {
        if (wv != null) {
            wv.onWindowViewShown -= OnWindowViewShown;
            wv.onWindowViewHidden -= OnWindowViewHidden;
        }
        if (HandCursor.Instance != null) {
            HandCursor.Instance.UnRegisterGamepadPanel(this);
        }
    }

    /// <summary>
    /// Base OnEnable is not called, so taking over CurrentPanel happens only through
    /// OnWindowViewShown.
    /// </summary>
    protected override void OnEnable() {
        if (ShowOnEnable) {
            if (wv == null) { // WindowView already does this in Awake.
                OnWindowViewShown();
            }
        } else {
            Interactable = false;
        }
    }

    public void Show() {
        OnWindowViewShown();
    }

    public override void Hide() {
        OnWindowViewHidden();
    }

    private void OnDisable() {
        if (wv == null) { // WindowView already does this in Awake.
            OnWindowViewHidden();
        }
    }

    /// <summary>
    /// The master panel is re-enabled and made current before this panel turns itself off.
    /// </summary>
    private void OnWindowViewHidden() {
        if (masterPanel != null) {
            masterPanel.Interactable = true;
            CurrentPanel = masterPanel;
        }
        Interactable = false;
        HandCursor.Instance.UnRegisterGamepadPanel(this);
    }

    private void OnWindowViewShown() {
        if (masterPanel != null) {
            masterPanel.Interactable = false;
        }
        Interactable = true;
        CurrentPanel = this;
        HandCursor.Instance.RegisterGamepadPanel(this);
    }

    /// <summary>
    /// Prefers clicking the close button so its own handlers run; hiding the WindowView is the
    /// fallback.
    /// </summary>
    public override void Cancel() {
        if (!_interactable) {
            return;
        }
        if (closeButton != null && closeButton.gameObject.activeInHierarchy && closeButton.interactable) {
            closeButton.onClick.Invoke();
        } else if (wv != null) {
            wv.Hide(true);
        }
    }
}
