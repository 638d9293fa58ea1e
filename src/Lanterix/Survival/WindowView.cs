/*
 * Base class for popup windows. It turns a raycast catcher on while a window is shown, drives an
 * optional animator's "Visible" flag, and raises shown and hidden events. Show calls OnShow before
 * activating the object, so subclasses can fill in content first. Hide raises its event first,
 * clears the flag, sets the catcher and calls OnHide, then notifies the lamps listener list. Both
 * methods do nothing while _isTransitioning is set.
 */
using System.Collections;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class WindowView : MonoBehaviour
    {
        [SerializeField]
        private ComputerLampsListenerList _computerLampsListenerList;
        
        [SerializeField]
        private Animator _animator;
        public event WindowViewStatusChanged onWindowViewShown;
        public event WindowViewStatusChanged onWindowViewHidden;
        
        private CanvasGroup _windowCanvasGroup;
        private const float LERP_SPEED = 10.0f;
        private bool _isTransitioning;

        public void Show()
        {
            if (_isTransitioning)
                return;

            GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(true, this);
            OnShow();
            gameObject.SetActive(true);

            if (_animator)
            {
                _animator.SetBool("Visible", true);
            }

            if (onWindowViewShown != null)
            {
                onWindowViewShown.Invoke();
            }
        }

        public void Hide(bool disableRaycast = true)
        {
            if (_isTransitioning)
                return;
            
            if (onWindowViewHidden != null)
            {
                onWindowViewHidden.Invoke();
            }
                

            if (_animator)
                _animator.SetBool("Visible", false);

            // With the default disableRaycast of true the catcher is switched off; passing false
            // keeps it catching.
            GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(!disableRaycast, this);
            OnHide();
            
            // The lamps list is optional, and the notification is skipped when the field is empty.
            if (_computerLampsListenerList != null)
                _computerLampsListenerList.NotifyOnLampsUpdate();
        }

        public void InvokeOnClickAway()
        {
            OnClickAway();
        }

        /// <summary>
        /// By default, clicking away hides the window. Subclasses can override this.
        /// </summary>
        protected virtual void OnClickAway()
        {
            Hide();
        }

        /// <summary>
        /// Called before the object is activated and before the shown event fires.
        /// </summary>
        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        private IEnumerator ShowWindow()
        {
            if (_windowCanvasGroup == null)
                _windowCanvasGroup = GetComponent<CanvasGroup>();

            _windowCanvasGroup.alpha = 0.0f;

            while (_windowCanvasGroup.alpha < 0.99f)
            {
                _windowCanvasGroup.alpha = Mathf.Lerp(_windowCanvasGroup.alpha, 1.0f, LERP_SPEED * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
            _windowCanvasGroup.alpha = 1.0f;
            _isTransitioning = false;
        }

        private IEnumerator HideWindow()
        {
            if (_windowCanvasGroup == null)
                _windowCanvasGroup = GetComponent<CanvasGroup>();

           _windowCanvasGroup.alpha = 1.0f;
            while (_windowCanvasGroup.alpha > 0.01f)
            {
                _windowCanvasGroup.alpha = Mathf.Lerp(_windowCanvasGroup.alpha, 0.0f, LERP_SPEED * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }

            _windowCanvasGroup.alpha = 0.0f;
            gameObject.SetActive(false);
            
            _isTransitioning = false;
        }
    }
}
