/*
 * Feeds mouse movement into the first Rewired custom controller as two axes, but only while a
 * toggle action is held. Otherwise both axes are set to zero.
 */
using UnityEngine;
using Rewired;


namespace RG.Lanterix.Scavenge
{

    public class CustomMouseController : MonoBehaviour
    {
        /// <summary>
        /// Rewired action id of the toggle button.
        /// </summary>
        private const int AltToggleActionId = 13;

        Vector2 mouseDelta = Vector2.zero;

        public int AxisEase = 100;

        void Start()
        {
        }

        void Update()
        {
            if (ReInput.controllers.CustomControllers.Count == 0) return;
            var customController = ReInput.controllers.CustomControllers[0];
            var mouse = ReInput.controllers.Mouse;
            var player = ReInput.players.GetPlayer(0);

            // Movement accumulates every frame, whether the toggle is held or not. Pressing the
            // toggle resets the sum, so only movement since the press counts.
            mouseDelta.x += player.GetAxis("MouseHorizontal");
            mouseDelta.y += player.GetAxis("MouseVertical");

            if (player.GetButtonDown(AltToggleActionId))
            {
                mouseDelta = Vector2.zero;
            }

            if (player.GetButton(AltToggleActionId))
            {
                // Scales the running sum: an x sum of 50 with AxisEase 100 gives 0.5 on axis 0.
                var mouseDeltaInRange = mouseDelta / (float)AxisEase;
                customController.SetAxisValue(0, mouseDeltaInRange.x);
                customController.SetAxisValue(1, mouseDeltaInRange.y);
            }
            else
            {
                customController.SetAxisValue(0, 0f);
                customController.SetAxisValue(1, 0f);
            }
        }
    }
}
