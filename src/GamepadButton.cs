/*
 * Ties a Unity UI Selectable to the gamepad hand cursor. In Awake each button finds its sound
 * players, tooltip, toggle and position anchor, then registers with the nearest parent
 * GamepadPanel. From then on the panel pushes interactable changes into RefreshInteractable.
 * Selection runs through the SelectAsSoonAsPossible coroutine, and OnSelect moves the cursor onto
 * the button. A static field shared by every button records which one currently holds gamepad
 * selection; OnEnable reads it to decide whether to take over, and disable, deselect and destroy
 * clear it.
 */
using System.Collections;
using RG.Core;
using RG.Lanterix.Common;
using RG.Lanterix.Menu;
using RG.Lanterix.Survival;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Selectable must sit on this same GameObject, because BindSelectable and the OnSelect events
/// that drive the cursor both depend on it.
/// </summary>
[RequireComponent(typeof(Selectable))]
public class GamepadButton : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler {
    public Selectable Selectable {
        get;
        private set;
    }

    public GamepadPanel Panel {
        get;
        private set;
    }

    [SerializeField]
    private bool RegisterAutomatically = true;

    [Tooltip("Use Unity UI Selectable system to detect where player can click by game pad")]
    [SerializeField]
    private bool _useSelectable = true;

    WindowView view;

    /// <summary>
    /// With _useSelectable set this reports the Selectable's own interactable; otherwise it reports
    /// the flag set by ChangeNavigationMode/SetInteractable.
    /// </summary>
    public bool IsInteractable {
        get {
            return _useSelectable ? Selectable.interactable : _isInteractable;
        }
    }

    /// <summary>
    /// Only the flag behind IsInteractable changes here; the navigation mode stays as it is, so the
    /// Selectable is still skipped by navigation until ChangeNavigationMode restores it.
    /// </summary>
    public void SetInteractable() {
        if (!_useSelectable) {
            _isInteractable = true;
        }
    }

    [SerializeField]
    private GameObject CenterOfMass;

    [SerializeField]
    private bool ConvertPositionToScreen;

    private IRefreshInteractable refreshInteractable;

    void Awake() {
        // Each lookup checks this object first and then only the immediate parent, never further
        // up the hierarchy.
        _uiSoundPlayer = GetComponent<OnUIClickedSoundPlayer>() ?? transform.parent.GetComponent<OnUIClickedSoundPlayer>();
        _spriteSoundPlayer = GetComponent<OnSpriteClickedSoundPlayer>() ?? transform.parent.GetComponent<OnSpriteClickedSoundPlayer>();
        _tooltipController = GetComponent<TooltipController>() ?? transform.parent.GetComponent<TooltipController>();
        _toggle = GetComponent<Toggle>() ?? transform.parent.GetComponent<Toggle>();

        // The cursor is placed on CenterOfMass when one is assigned, so a button's visual centre
        // can differ from its own transform.
        if (CenterOfMass == null) {
            _rect = GetComponent<RectTransform>();
            _positionTransform = transform;
        } else {
            _rect = CenterOfMass.GetComponent<RectTransform>();
            _positionTransform = CenterOfMass.transform;
        }

        BindSelectable();
        // The configured navigation mode is cached so that ChangeNavigationMode can restore it
        // after switching to Mode.None.
        _navigationMode = Selectable.navigation.mode;

        // An explicit RefreshInteractableSource overrides the parent search; the refresher found
        // is handed to the panel and is also used to defer enabling in ON_REFRESH mode.
        if (RefreshInteractableSource != null) {
            refreshInteractable = RefreshInteractableSource.GetComponent<IRefreshInteractable>();
        } else {
            refreshInteractable = GetComponentInParent<IRefreshInteractable>();
        }

        if (RegisterAutomatically) {
            Panel = GetComponentInParent<GamepadPanel>();
            if (Panel == null) {
                Debug.LogError("GamepadButton without GamepadPanel");
            } else {
                Panel.RegisterButton(this, refreshInteractable);
            }
        }
    }

    private bool BindSelectable() {
        if (Selectable == null) {
            Selectable = GetComponent<Selectable>();
            if (Selectable == null) {
                Debug.LogError("Selectable is null. GamepadButton needs to be a sibling to the Selectable because of OnSelect events that drive cursor position.");
                return false;
            }
        }
        return true;
    }


    public bool SelectOnEnable;

    public bool HideCursorOnSelect;

    void OnEnable() {
        // Selection is taken only in gamepad navigation mode, and only from a button with lower
        // priority; for example, if the selected button has priority 2, this button needs 3 or
        // more, since equal priority keeps the current one.
        if (SelectOnEnable && HandCursor.Instance.isGamepadMode && !HandCursor.Instance.isGamepadPointerMode) {
            // Support turning buttons on/off without changing cursor selection.
            if (SelectedGamepadButton == this) {
                return;
            }
            if (SelectedGamepadButton != null && SelectionPriority <= SelectedGamepadButton.SelectionPriority) {
                return;
            }
            SelectThisSelectable();
        }
    }

    /// <summary>
    /// Selection is cleared only when this object is the EventSystem's current selection, so
    /// disabling an unselected button leaves the selection alone.
    /// </summary>
    void OnDisable() {
        if (EventSystem.current != null) {
            if (EventSystem.current.currentSelectedGameObject == gameObject) {
                EventSystem.current.SetSelectedGameObject(null);
                SelectedGamepadButton = null;
            }
        }
    }

    public RefreshInteractableMode RefreshInteractableMode;

    /// <summary>
    /// In ON_REFRESH mode, enabling is left to the refresher whenever one exists, and
    /// DontRefreshInteractable ignores every call. Disabling without a refresher applies at once.
    /// Any other mode applies the value directly. With _useSelectable the Selectable's own flag is
    /// toggled; otherwise navigation is switched instead.
    /// </summary>
    public void RefreshInteractable(bool value) {
        if (RefreshInteractableMode == RefreshInteractableMode.ON_REFRESH) {
            if (value && refreshInteractable != null) {
                // Wait for refreshInteractable to request the refresh.
                return;
            } else if (DontRefreshInteractable) {
                // This part was meant for the save/load buttons in SaveLoadScreenDialog.cs
                return;
            }
            if (!BindSelectable()) {
                return;
            }
            if (_useSelectable) {
                Selectable.interactable = value;
            } else {
                ChangeNavigationMode(value);
            }
        } else {
            if (!BindSelectable()) {
                return;
            }

            if (_useSelectable) {
                Selectable.interactable = value;
            } else {
                ChangeNavigationMode(value);
            }
        }
    }

    /// <summary>
    /// Navigation is a struct, so the copy must be assigned back for the change to take effect;
    /// Mode.None removes the button from directional navigation.
    /// </summary>
    private void ChangeNavigationMode(bool value) {
        _isInteractable = value;
        var navigation = Selectable.navigation;
        navigation.mode = value ? _navigationMode : Navigation.Mode.None;
        Selectable.navigation = navigation;
    }

    [SerializeField]
    private GamepadButton SelectOnSubmit;

    [SerializeField]
    private bool SelectPanelAcceptButtonOnSubmit;

    [SerializeField]
    [Tooltip("If null: searches in parent hierarchy.")]
    private GameObject RefreshInteractableSource;

    public bool DontRefreshInteractable;

    public int SelectionPriority;

    private RectTransform _rect;

    private OnUIClickedSoundPlayer _uiSoundPlayer;

    private OnSpriteClickedSoundPlayer _spriteSoundPlayer;

    private TooltipController _tooltipController;

    private Transform _positionTransform;

    private Toggle _toggle;


    /// <summary>
    /// Shared by all buttons, so at most one is recorded as selected at any time.
    /// </summary>
    private static GamepadButton SelectedGamepadButton;

    /// <summary>
    /// The static is set before the coroutine runs so that buttons enabled during the same frame
    /// see this one as selected and compare priorities against it.
    /// </summary>
    public void SelectThisSelectable() {
        if (HandCursor.Instance.IsGamepadInputBlocked) {
            return;
        }
        SelectedGamepadButton = this;
        StartCoroutine(SelectAsSoonAsPossible());
    }

    /// <summary>
    /// When the button is not already selected, the selection lands one frame plus 0.1 real-time
    /// seconds later. WaitForSecondsRealtime ignores timeScale, so the delay is the same while the
    /// game is paused.
    /// </summary>
    IEnumerator SelectAsSoonAsPossible() {
        if (EventSystem.current.currentSelectedGameObject == gameObject) {
            yield break;
        }

        // If not, we need to select it, but the event system won't accept it not being interactable, so do it next frame.
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);

        // Keep the set selected game object nulled out for a bit so the HandCursor picks it up immediately.
        yield return new WaitForSecondsRealtime(0.1f);
        EventSystem.current.SetSelectedGameObject(Selectable.gameObject);
        SelectedGamepadButton = this;
    }

    /// <summary>
    /// Ignored outside gamepad navigation mode, so mouse or pointer selection never moves the
    /// cursor.
    /// </summary>
    public void OnSelect(BaseEventData eventData) {
        if (!HandCursor.Instance.isGamepadMode) {
            return;
        }

        if (HandCursor.Instance.isGamepadPointerMode) {
            return;
        }

        bool makeSelectedGameObjectActivelyMoveTheMouse = true;

        if (HideCursorOnSelect) {
            HandCursor.Instance.HandSpriteVisible = false;
        } else {
            HandCursor.Instance.HandSpriteVisible = true;
        }

        var pos = GetPosition();
        HandCursor.Instance.SetMousePosition(pos, makeSelectedGameObjectActivelyMoveTheMouse);
        SelectedGamepadButton = this;
        if (_tooltipController != null) {
            _tooltipController.SendMessage("GamepadEnter");
        }
    }

    /// <summary>
    /// The anchor is projected through Camera.main when conversion is requested or when it has no
    /// RectTransform; otherwise its position is used unchanged.
    /// </summary>
    private Vector3 GetPosition() {
        var pos = _positionTransform.position;
        if (ConvertPositionToScreen || _rect == null) {
            pos = Camera.main.WorldToScreenPoint(pos);
        }
        return pos;
    }

    /// <summary>
    /// The static is cleared only when it still points at this button, because another button may
    /// already have claimed it.
    /// </summary>
    public void OnDeselect(BaseEventData eventData) {
        if (_tooltipController != null) {
            _tooltipController.SendMessage("GamepadExit");
        }
        if (SelectedGamepadButton == this) {
            SelectedGamepadButton = null;
        }
    }

    /// <summary>
    /// Sounds and the window opening run in every input mode. Only the first match among
    /// DisplayView, DisplayViewController and CharacterSlot in the parents is used. The follow-up
    /// selection happens only in gamepad navigation mode.
    /// </summary>
    public void OnSubmit(BaseEventData eventData) {
        if (HandCursor.Instance.IsGamepadInputBlocked) {
            return;
        }
        if (_uiSoundPlayer != null) {
            _uiSoundPlayer.PlaySound();
        }
        if (_spriteSoundPlayer != null) {
            _spriteSoundPlayer.InvokePlaySound();
        }

        var displayView = GetComponentInParent<DisplayView>();
        if (displayView != null) {
            displayView.ShowWindowView();
        } else {
            var displayViewController = GetComponentInParent<DisplayViewController>();
            if (displayViewController != null) {
                Panel.Hide();
                displayViewController.ShowWindowView();
            } else {
                var characterSlot = GetComponentInParent<CharacterSlot>();
                if (characterSlot != null) {
                    characterSlot.ShowRationing();
                }
            }
        }

        if (!HandCursor.Instance.isGamepadMode) {
            return;
        }

        if (HandCursor.Instance.isGamepadPointerMode) {
            return;
        }

        // With a Toggle present, the follow-up selection is skipped while the toggle is off.
        if (_toggle != null && !_toggle.isOn) {
            return;
        }

        // Change selected game object if we've told a button to do this with the fields
        if (SelectOnSubmit != null) {
            SelectOnSubmit.SelectThisSelectable();
        } else if (SelectPanelAcceptButtonOnSubmit) {
            Panel.SelectAcceptButton();
        }
    }

    /// <summary>
    /// Unregisters with the same refresher it registered, so the panel can drop that entry.
    /// </summary>
    void OnDestroy() {
        if (Panel != null) {
            Panel.UnRegisterButton(this, refreshInteractable);
        }
        Panel = null;
        Selectable = null;
        refreshInteractable = null;

        if (SelectedGamepadButton == this) {
            SelectedGamepadButton = null;
        }
    }

    /// <summary>
    /// Used only when _useSelectable is false; written by SetInteractable and ChangeNavigationMode.
    /// </summary>
    private bool _isInteractable;
    private Navigation.Mode _navigationMode;
}
