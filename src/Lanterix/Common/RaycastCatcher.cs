/*
 * Wraps an Image used as a click catcher. SetCatchingRaycasts turns its raycast target on together
 * with the window to notify, and SendOnClickAway forwards a click to that window's
 * InvokeOnClickAway unless click-away is blocked. Blocking also blocks gamepad input on the shared
 * HandCursor.
 */
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
    [RequireComponent(typeof(Image))]
    public class RaycastCatcher : MonoBehaviour
    {
        private Image _image;
        private WindowView _clickAwayListener;

        private bool _clickAwayBlocked;

        /// <summary>
        /// Fetched on first use and cached.
        /// </summary>
        private Image Image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }
                return _image;
            }
        }

        public bool IsBlockingRaycasts
        {
            get
            {
                return Image.raycastTarget;
            }
        }

        public void SetCatchingRaycasts(bool catchingRaycasts, WindowView windowView = null)
        {
            Image.raycastTarget = catchingRaycasts;

            if(catchingRaycasts)
            {
                // The listener is kept only while catching; turning catching off forgets it, so a
                // later SendOnClickAway just logs a warning.
                _clickAwayListener = windowView;
            }
            else
            {
                _clickAwayListener = null;
            }
        }

        public void SetClickawayBlocked(bool block)
        {
            _clickAwayBlocked = block;
            HandCursor.Instance.IsGamepadInputBlocked = block;
        }

        public void SendOnClickAway()
        {
            // A block drops the click-away silently, without the warning below.
            if (_clickAwayBlocked)
            {
                return;
            }

            if (_clickAwayListener != null)
            {
                _clickAwayListener.InvokeOnClickAway();
            }
            else
            {
                Debug.LogWarning("Raycast Catcher issued ClickAway but there was no objects listening for it.");
            }
        }
    }
}
