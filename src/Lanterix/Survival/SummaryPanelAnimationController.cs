/*
 * Plays a panel's show animation and lets callers wait on it. RunShowAnimation starts the named
 * state and yields each frame until layer 0 reports the visible state; EndOfGameViewManager yields
 * on it to reveal summary panels one by one.
 */
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Animates end of game summary window totalised score
    /// </summary>
    public class SummaryPanelAnimationController : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private bool _showOnEnable = false;
        [SerializeField]
        private string _showAnimationName = "Show";
        [SerializeField]
        private string _visibleStateName = "Visible";
        
        public void OnEnable()
        {
            if(_showOnEnable)
                StartCoroutine(RunShowAnimation());
        }
        public IEnumerator RunShowAnimation()
        {
            // Without an animator the wait ends at once.
            if(_animator == null)
            {
                yield break;
            }

            _animator.Play(_showAnimationName);
            // The show animation has to lead into the visible state on layer 0, since only that
            // ends the wait.
            while (!_animator.GetCurrentAnimatorStateInfo(0).IsName(_visibleStateName))
            {
                yield return null;
            }
        }
    }
}
