using RG.Lanterix.Survival;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;

public sealed class GamepadPointerInputModule : RewiredStandaloneInputModule {
    public static GamepadPointerInputModule I {
        get;
        protected set;
    }

    /// <summary>
    /// A second instance logs an error and skips base.Awake, leaving the first as I.
    /// </summary>
    protected override void Awake() {
        if (I != null) {
            UnityEngine.Debug.LogError("More than one GamepadPointerInputModule in the scene.");
            return;
        }
        I = this;
        base.Awake();
    }

    protected override void OnDestroy() {
        if (I == this) {
            I = null;
        }
        base.OnDestroy();
    }

    public override void Process() {
        if (!ReInput.isReady) {
            return;
        }

        if (!m_HasFocus && ShouldIgnoreEventsOnNoFocus()) {
            return;
        }

        if (!enabled || !gameObject.activeInHierarchy) {
            return;
        }

        // Update, move and submit are sent in that order, and each runs only if no earlier one
        // consumed the event.
        bool usedEvent = SendUpdateEventToSelectedObject();
        if (eventSystem.sendNavigationEvents) {
            if (!usedEvent) {
                usedEvent |= SendMoveEventToSelectedObject();
            }

            if (!usedEvent) {
                SendSubmitEventToSelectedObject();
            }
        }

        if (HandCursor.Instance.isGamepadMode && !HandCursor.Instance.isGamepadPointerMode) {
            // _wasPointer makes the exit happen once per switch rather than every frame.
            if (_wasPointer) {
                _wasPointer = false;
                ForceMouseExit();
            }
            return;
        }
        _wasPointer = true;
        if (!ProcessTouchEvents()) {
            if (isMouseSupported) {
                ProcessMouseEvents();
            }
        }
    }

    bool _wasPointer;

    /// <summary>
    /// Passing null as the new target makes the hovered objects receive exit events.
    /// </summary>
    private void HandleMouseExit(int playerId, int pointerIndex) {
        MouseState mouseState = GetMousePointerEventData(playerId, pointerIndex);
        if (mouseState == null) return;
        MouseButtonEventData state = mouseState.GetButtonState(PointerEventData.InputButton.Left).eventData;
        HandlePointerExitAndEnter(state.buttonData, null);
    }

    /// <summary>
    /// Loops over configured players, skipping missing ones and, when required, non-playing ones,
    /// and then over each mouse source.
    /// </summary>
    public void ForceMouseExit() {
        for (int i = 0; i < playerIds.Length; i++) {
            Player player = ReInput.players.GetPlayer(playerIds[i]);
            if (player == null) continue;
            if (UsePlayingPlayersOnly && !player.isPlaying) continue;
            int pointerCount = GetMouseInputSourceCount(playerIds[i]);
            for (int j = 0; j < pointerCount; j++) {
                HandleMouseExit(playerIds[i], j);
            }
        }
    }
}
