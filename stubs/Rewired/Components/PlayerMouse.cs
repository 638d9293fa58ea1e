// Stand-in for Rewired's PlayerMouse component: a virtual pointer driven by a player's actions. Its
// screen position moves with the x / y axis actions (pointerSpeed pixels a second, unscaled time) and
// its buttons follow their button actions; changes raise the position and button events.
using System;
using UnityEngine;

namespace Rewired.Components
{
    public class PlayerMouse : MonoBehaviour
    {
        [Serializable]
        public sealed class MouseButton
        {
            [NonSerialized] internal PlayerMouse owner;
            public int actionId = -1;

            float At(int frame) => owner.player?.ValueAt(actionId, frame) ?? 0f;
            public bool value => At(Time.frameCount) > 0f;
            public bool justPressed => value && At(Time.frameCount - 1) <= 0f;
            public bool justReleased => !value && At(Time.frameCount - 1) > 0f;
        }

        public int playerId;
        public int xAxisActionId = -1, yAxisActionId = -1;
        public float pointerSpeed = 1000f;
        [SerializeField] MouseButton left = new MouseButton(), right = new MouseButton();

        public MouseButton leftButton
        {
            get { left.owner = this; return left; }
        }

        public MouseButton rightButton
        {
            get { right.owner = this; return right; }
        }

        public event Action<Vector2> ScreenPositionChangedEvent;
        public event Action<int, bool> ButtonStateChangedEvent;

        Vector2 position;

        Player player => ReInput.players.GetPlayer(playerId);

        public Vector2 screenPosition
        {
            get => position;
            set
            {
                if (value == position) return;
                position = value;
                ScreenPositionChangedEvent?.Invoke(value);
            }
        }

        void Update()
        {
            if (player == null) return;
            var move = new Vector2(player.GetAxis(xAxisActionId), player.GetAxis(yAxisActionId));
            if (move != Vector2.zero) screenPosition += move * pointerSpeed * Time.unscaledDeltaTime;
            MouseButton[] buttons = { leftButton, rightButton };
            for (int i = 0; i < buttons.Length; i++)
                if (buttons[i].justPressed || buttons[i].justReleased) ButtonStateChangedEvent?.Invoke(i, buttons[i].value);
        }
    }
}
