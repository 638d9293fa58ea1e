// Stand-in for Rewired's UI input module: navigation (move on the press of the UIHorizontal / UIVertical
// actions, submit on UISubmit) from the Rewired players in playerIds to the selected object, and one
// mouse input source (the hardware mouse, UnityEngine.Input) per player. The stand-in EventSystem has no
// raycasting, so a pointer is only over what it was sent into; a left press and release on it clicks.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        protected class MouseButtonEventData
        {
            public PointerEventData buttonData;
        }

        protected class ButtonState
        {
            public PointerEventData.InputButton button;
            public MouseButtonEventData eventData = new MouseButtonEventData();
        }

        protected class MouseState
        {
            readonly List<ButtonState> buttons = new List<ButtonState>();

            public ButtonState GetButtonState(PointerEventData.InputButton button)
            {
                ButtonState state = buttons.Find(b => b.button == button);
                if (state == null) buttons.Add(state = new ButtonState { button = button });
                return state;
            }
        }

        public int[] playerIds = { 0 };
        public bool UsePlayingPlayersOnly;
        public string horizontalAxis = "UIHorizontal", verticalAxis = "UIVertical", submitButton = "UISubmit";
        public float moveDeadZone = 0.6f;

        protected bool m_HasFocus = true;
        readonly Dictionary<(int, int), MouseState> mouseStates = new Dictionary<(int, int), MouseState>();

        public bool isMouseSupported { get; set; } = true;

        void OnApplicationFocus(bool hasFocus) => m_HasFocus = hasFocus;

        /// <summary>A built player ignores events while it has no focus; the editor does not.</summary>
        protected bool ShouldIgnoreEventsOnNoFocus() => !Application.isEditor;

        public override void Process()
        {
            if (!ReInput.isReady || (!m_HasFocus && ShouldIgnoreEventsOnNoFocus())) return;
            bool used = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!used) used |= SendMoveEventToSelectedObject();
                if (!used) SendSubmitEventToSelectedObject();
            }
            // ProcessTouchEvents always gives false here, so the mouse path runs whenever the
            // mouse is supported; Rewired's module handles touches when the device has them.
            if (!ProcessTouchEvents() && isMouseSupported) ProcessMouseEvents();
        }

        IEnumerable<Player> Players()
        {
            foreach (int id in playerIds)
            {
                Player player = ReInput.players.GetPlayer(id);
                if (player != null && (!UsePlayingPlayersOnly || player.isPlaying)) yield return player;
            }
        }

        /// <summary>No component in this build handles update-selected events, so none is used.</summary>
        protected bool SendUpdateEventToSelectedObject() => false;

        protected bool SendMoveEventToSelectedObject()
        {
            Vector2 move = Vector2.zero;
            foreach (Player player in Players())
            {
                // Only the frame an action leaves zero counts, so a held direction moves once;
                // Rewired's module repeats held moves after a delay.
                move.x += Pressed(player, horizontalAxis);
                move.y += Pressed(player, verticalAxis);
            }
            if (move == Vector2.zero) return false;
            AxisEventData data = GetAxisEventData(move.x, move.y, moveDeadZone);
            if (data.moveDir == MoveDirection.None) return false;
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
            return data.used;
        }

        /// <summary>The action's value in the frame it left zero, else 0.</summary>
        static float Pressed(Player player, string actionName)
        {
            int id = ReInput.mapping.GetAction(actionName)?.id ?? -1;
            return player.ValueAt(id, Time.frameCount - 1) == 0f ? player.GetAxis(id) : 0f;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null) return false;
            BaseEventData data = GetBaseEventData();
            foreach (Player player in Players())
                if (player.GetButtonDown(submitButton)) ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            return data.used;
        }

        /// <summary>The stand-in has no touch screen, so there are never touch events to process.</summary>
        protected bool ProcessTouchEvents() => false;

        /// <summary>
        /// Each listed player gets one source, and every source reads the hardware mouse; Rewired's
        /// module counts the mouse sources set up for each player.
        /// </summary>
        protected int GetMouseInputSourceCount(int playerId) => System.Array.IndexOf(playerIds, playerId) >= 0 ? 1 : 0;

        protected MouseState GetMousePointerEventData(int playerId, int mouseIndex)
        {
            if (mouseIndex < 0 || mouseIndex >= GetMouseInputSourceCount(playerId)) return null;
            if (!mouseStates.TryGetValue((playerId, mouseIndex), out MouseState state)) mouseStates[(playerId, mouseIndex)] = state = new MouseState();
            foreach (PointerEventData.InputButton button in new[] { PointerEventData.InputButton.Left, PointerEventData.InputButton.Right, PointerEventData.InputButton.Middle })
            {
                ButtonState b = state.GetButtonState(button);
                PointerEventData data = b.eventData.buttonData ?? (b.eventData.buttonData = new PointerEventData(eventSystem) { button = button });
                Vector2 position = Input.mousePosition;
                data.delta = position - data.position;
                data.position = position;
            }
            return state;
        }

        protected void ProcessMouseEvents()
        {
            foreach (Player player in Players())
                for (int i = 0; i < GetMouseInputSourceCount(player.id); i++)
                {
                    PointerEventData data = GetMousePointerEventData(player.id, i).GetButtonState(PointerEventData.InputButton.Left).eventData.buttonData;
                    // Only the left button acts, and only a click is sent: no pointer down, up,
                    // drag or enter events, which Unity's input modules raise.
                    if (Input.GetMouseButtonDown(0))
                    {
                        data.pointerPress = data.pointerEnter;
                        data.eligibleForClick = data.pointerEnter != null;
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (data.eligibleForClick) ExecuteEvents.ExecuteHierarchy(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                        data.pointerPress = null;
                        data.eligibleForClick = false;
                    }
                }
        }
    }
}
