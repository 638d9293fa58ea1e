/*
 * Groups the GamepadButtons that register from their Awake, plus any listed in ExternalButtons,
 * into one navigable panel. A static CurrentPanel marks the active panel. Enabling a panel turns
 * the previous one non-interactable. Setting Interactable first notifies registered refreshers,
 * then every button, and then, if gamepad input is free, selects a priority button. Shoulder
 * inputs (LB/RB/LT/RT) click the mapped Buttons only while the panel is interactable.
 */
using System.Collections.Generic;
using RG.Core;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;

public class GamepadPanel : MonoBehaviour {

    /// <summary>
    /// Static, so only one panel at a time counts as current across all scenes.
    /// </summary>
    public static GamepadPanel CurrentPanel {
        get;
        protected set;
    }

    public GamepadPanelShoulderButtons ShoulderButtons;
    public GamepadButton AcceptButton;

    protected List<GamepadButton> _buttons = new List<GamepadButton>();
    /// <summary>
    /// Mirrors _buttons by GameObject so SelectPriorityButton can test the EventSystem's selected
    /// object in one lookup.
    /// </summary>
    protected HashSet<GameObject> _buttonsObjects = new HashSet<GameObject>();
    public List<GamepadButton> ExternalButtons = new List<GamepadButton>();
    protected bool _interactable = true;

    protected virtual void Awake() {
        for (int i = 0; i < ExternalButtons.Count; i++) {
            var button = ExternalButtons[i];
            RegisterButton(button, null);
        }
    }

    /// <summary>
    /// Taking over as current turns the previous panel off first, so its buttons are disabled
    /// before this panel picks a selection.
    /// </summary>
    protected virtual void OnEnable() {
        if (CurrentPanel != null) {
            CurrentPanel.Interactable = false;
        }
        CurrentPanel = this;
        Interactable = true;
    }

    /// <summary>
    /// A SelectOnEnable candidate always beats the overall priority winner. For example, a
    /// SelectOnEnable button with priority 1 is chosen over a plain one with priority 5. Because
    /// the comparison is strict, ties keep the earliest-registered button.
    /// </summary>
    public void SelectPriorityButton() {
        if (UnityEngine.EventSystems.EventSystem.current == null) {
            return;
        }
        // Ignore if the current selection is already one of the buttons
        if (_buttonsObjects.Contains(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject)) {
            return;
        }

        GamepadButton selectOnEnableButton = null;
        // This matches up nicely with our current buttons for Load Game, Options, and Quit Confirm.
        // If a panel intends to use a button that isn't interactable or that's disabled, it must have an OnSubmit button assigned.
        GamepadButton highestPriority = null;
        for (int i = 0; i < _buttons.Count; i++) {
            var button = _buttons[i];
            if (button.Selectable.interactable && button.IsInteractable && button.gameObject.activeInHierarchy) {
                if (highestPriority == null || button.SelectionPriority > highestPriority.SelectionPriority) {
                    highestPriority = button;
                }
            }
            if (button.SelectOnEnable && button.IsInteractable && button.Selectable.interactable && button.gameObject.activeInHierarchy) {
                if (selectOnEnableButton == null || button.SelectionPriority > selectOnEnableButton.SelectionPriority) {
                    selectOnEnableButton = button;
                }
            }
        }
        if (selectOnEnableButton != null) {
            selectOnEnableButton.SelectThisSelectable();
        } else if (highestPriority != null) {
            highestPriority.SelectThisSelectable();
        }
    }

    public virtual void Hide() {

    }

    public bool Interactable {
        get {
            return _interactable;
        }
        // Refreshers run before buttons, so any Selectables they re-enable are already
        // interactable when buttons recheck their state and when the priority button is chosen.
        set {
            _interactable = value;
            for (int i = 0; i < _refreshInteractables.Count; i++) {
                var refresh = _refreshInteractables[i];
                refresh.RefreshInteractable();
            }
            for (int i = 0; i < _buttons.Count; i++) {
                GamepadButton button = _buttons[i];
                button.RefreshInteractable(value);
            }
            if (value && HandCursor.Instance.isGamepadMode && !HandCursor.Instance.isGamepadPointerMode
                    && !HandCursor.Instance.IsGamepadInputBlocked) {
                SelectPriorityButton();
            }
        }
    }

    /// <summary>
    /// Buttons are not deduplicated, but each refresher is stored once even when several buttons
    /// share it.
    /// </summary>
    public void RegisterButton(GamepadButton button, IRefreshInteractable refreshInteractable) {
        _buttons.Add(button);
        _buttonsObjects.Add(button.gameObject);
        if (refreshInteractable != null && !_refreshInteractables.Contains(refreshInteractable)) {
            _refreshInteractables.Add(refreshInteractable);
        }
    }

    internal void UnRegisterButton(GamepadButton button, IRefreshInteractable refreshInteractable) {
        _buttons.Remove(button);
        if (button.gameObject != null) {
            _buttonsObjects.Remove(button.gameObject);
        }
        if (refreshInteractable != null) {
            _refreshInteractables.Remove(refreshInteractable);
        }
    }

    void OnDestroy() {
        _refreshInteractables.Clear();
        _buttons.Clear();
        _buttonsObjects.Clear();
        if (CurrentPanel == this) {
            CurrentPanel = null;
        }
    }

    public virtual void Cancel() {

    }

    private List<IRefreshInteractable> _refreshInteractables = new List<IRefreshInteractable>();

    /// <summary>
    /// Ignored while the panel is non-interactable or when the mapped button is missing, inactive
    /// or not interactable.
    /// </summary>
    private void ButtonInteraction(Button button) {
        if (!_interactable) {
            return;
        }
        if (button != null && button.gameObject.activeInHierarchy && button.interactable) {
            button.onClick.Invoke();
        }
    }

    public void LB() {
        ButtonInteraction(ShoulderButtons.LB);
    }

    public void RB() {
        ButtonInteraction(ShoulderButtons.RB);
    }

    public void LT() {
        ButtonInteraction(ShoulderButtons.LT);
    }

    public void RT() {
        ButtonInteraction(ShoulderButtons.RT);
    }

    internal void SelectAcceptButton() {
        if (AcceptButton != null) {
            AcceptButton.SelectThisSelectable();
        }
    }
}

/// <summary>
/// Serializable so the four shoulder Buttons can be assigned in the inspector.
/// </summary>
[System.Serializable]
public class GamepadPanelShoulderButtons {
    public Button LB;
    public Button RB;
    public Button LT;
    public Button RT;
}
