/*
 * Steps a summary card's Animator through four states (hidden, destination, character, equipment)
 * and fills each section from ExpeditionSummaryController when its state is reached. The Animator
 * integer "Visible" always carries the enum's numeric value, so the controller's transitions
 * follow the enum. SetSummaryState animates through a coroutine when the view is active and
 * otherwise jumps to the state with Play. The canvas group stays non-interactable until the change
 * settles. Two flags make overlapping coroutine requests run one after another instead of
 * together.
 */
using RG.Lanterix;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class ExpeditionSummaryAnimationController : MonoBehaviour
    {
        /// <summary>
        /// The numeric values are sent to the Animator, so they must match the "Visible" conditions
        /// in the animator controller.
        /// </summary>
        public enum ESummaryState { HIDDEN = 0, DESTINATION = 1, CHARACTER = 2, EQUIPMENT = 3 }
        [SerializeField]
        private ExpeditionSummaryController _expeditionSummaryController = null;

        [SerializeField]
        private CanvasGroup _expeditionCanvasGroup = null;

        [SerializeField]
        private GameObject _expeditionView = null;

        [SerializeField]
        private Animator _animator = null;

        private ESummaryState _currentState = ESummaryState.HIDDEN;
        /// <summary>
        /// True while a coroutine owns the animator. A second SetState waits on this flag.
        /// </summary>
        private bool _isInTransition = false;
        /// <summary>
        /// Set by a waiting coroutine so the running one leaves the canvas group non-interactable
        /// when it finishes.
        /// </summary>
        private bool _queuedAnimation = false;

        /// <summary>
        /// Coroutines stop when the GameObject is deactivated and can leave the flags set, so they
        /// are cleared here and the card snaps to _currentState.
        /// </summary>
        private void OnEnable()
        {
            _isInTransition = false;
            _queuedAnimation = false;
            SetStateWithoutAnim();
        }

        public void SetSummaryState(ESummaryState state)
        {
            // Input is blocked until SetStateWithoutAnim or the coroutine turns it back on.
            _expeditionCanvasGroup.interactable = false;
            _currentState = state;

            // activeSelf checks only the view's own flag, not its parents. When the view is off
            // there is nothing to watch, so the state is applied at once.
            if (_expeditionView.activeSelf)
            {
                // Always passes true, so the coroutine skips Play and lets the controller
                // transition on the "Visible" parameter.
                StartCoroutine(SetState(true));
            }
            else
            {
                SetStateWithoutAnim();
            }
        }

        public void ResetSummary()
        {
            _currentState = ESummaryState.HIDDEN;
            SetStateWithoutAnim();
        }

        private void SetStateWithoutAnim()
        {
            switch (_currentState)
            {
                case ESummaryState.HIDDEN:
                    _animator.Play("Summary_Hidden");
                    // The parameter is set along with Play so it agrees with the state just
                    // played, and the controller does not transition back out.
                    _animator.SetInteger("Visible", (int)_currentState);
                    break;
                case ESummaryState.DESTINATION:
                    _animator.Play("Summary_Visible_One");
                    _animator.SetInteger("Visible", (int)_currentState);
                    _expeditionSummaryController.SetExpeditionDestination(true);
                    break;
                case ESummaryState.CHARACTER:
                    _animator.Play("Summary_Visible_Two");
                    _animator.SetInteger("Visible", (int)_currentState);
                    _expeditionSummaryController.SetExpeditionCharacter(true);
                    break;
                case ESummaryState.EQUIPMENT:
                    _animator.Play("Summary_Visible_Three");
                    _animator.SetInteger("Visible", (int)_currentState);
                    _expeditionSummaryController.SetExpeditionEquipment(true);
                    break;
            }
            _expeditionCanvasGroup.interactable = true;
        }

        private System.Collections.IEnumerator SetState(bool animate)
        {
            // A call that arrives mid-transition waits for the running one. _currentState is read
            // only after the wait, so the latest requested state wins. For example, asking for
            // DESTINATION and then CHARACTER quickly leaves the first coroutine to finish with the
            // canvas still locked, and the second then goes to CHARACTER.
            if (_isInTransition)
            {
                _queuedAnimation = true;
                yield return new WaitWhile(() => _isInTransition);
                _queuedAnimation = false;
            }
            else
            {
                _isInTransition = true;
            }

            switch (_currentState)
            {
                // The destination, character and equipment cases fill their section before
                // changing the parameter, so the content is in place as the animation reveals it.
                case ESummaryState.HIDDEN:
                    if (!animate)
                    {
                        _animator.Play("Summary_Hidden");
                    }
                    _animator.SetInteger("Visible", (int)_currentState);

                    // The pause gives the Animator a moment to start the transition before layer
                    // 0's IsInTransition is polled. Otherwise the wait could end at once.
                    yield return new WaitForSeconds(0.1f);
                    yield return new WaitWhile(() => _animator.IsInTransition(0));
                    break;
                case ESummaryState.DESTINATION:
                    _expeditionSummaryController.SetExpeditionDestination(true);
                    if (!animate)
                    {
                        _animator.Play("Summary_Visible_One");
                    }
                    _animator.SetInteger("Visible", (int)_currentState);

                    yield return new WaitForSeconds(0.1f);
                    yield return new WaitWhile(() => _animator.IsInTransition(0));
                    break;
                case ESummaryState.CHARACTER:
                    _expeditionSummaryController.SetExpeditionCharacter(true);
                    if (!animate)
                    {
                        _animator.Play("Summary_Visible_Two");
                    }
                    _animator.SetInteger("Visible", (int)_currentState);

                    yield return new WaitForSeconds(0.1f);
                    yield return new WaitWhile(() => _animator.IsInTransition(0));
                    break;
                case ESummaryState.EQUIPMENT:
                    _expeditionSummaryController.SetExpeditionEquipment(true);
                    if (!animate)
                    {
                        _animator.Play("Summary_Visible_Three");
                    }
                    _animator.SetInteger("Visible", (int)_currentState);

                    yield return new WaitForSeconds(0.1f);
                    yield return new WaitWhile(() => _animator.IsInTransition(0));
                    break;
            }
            if (_isInTransition)
            {
                _isInTransition = false;
            }
            // Input is re-enabled only if no other request is waiting, so the canvas stays locked
            // through a chain of queued changes.
            if (!_queuedAnimation)
            {
                _expeditionCanvasGroup.interactable = true;
            }
        }

        /// <summary>
        /// Checks only layer 0's current state. During a transition this is still the source state.
        /// </summary>
        private bool IsAnimatorInState(string state)
        {
            return _animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }
    }
}
