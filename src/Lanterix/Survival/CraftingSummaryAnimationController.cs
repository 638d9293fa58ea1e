/*
 * Animates the crafting summary paper in and out through an Animator bool, using coroutine
 * transitions that wait until animator layer 0 reaches the visible or hidden state. While a
 * transition runs the item selection panel is not interactable. Any further Show call only sets a
 * queued flag, so at most one follow-up is kept. A forced toggle from SetForceTransition is
 * applied in the next Update and jumps straight to the target state with Play.
 */
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingSummaryAnimationController : MonoBehaviour
    {
        [SerializeField] private CraftingSummaryController _craftingSummary;
        [SerializeField] private CanvasGroup _itemSelectionPanel;
        [SerializeField] private Animator _animator;

        private bool _enabled;
        private bool _transition;
        private bool _queuedTransition;
        private bool _forceTransition;

        private const string VAR_VISIBLE = "Visible";
        private const string STATE_VISIBLE = "CraftingSummary_Visible";
        private const string STATE_HIDDEN = "CraftingSummary_Hidden";

        private void Update()
        {
            if ( _forceTransition )
            {
                _forceTransition = false;
                // Flips the current visibility and jumps the animator straight to the matching
                // state.
                SetVisible( !_enabled, true );
            }
        }

        /// <summary>
        /// Leaves _forceTransition as it is, so a pending forced toggle still runs.
        /// </summary>
        public void Reset()
        {
            _enabled = false;
            _transition = false;
            _queuedTransition = false;
        }

        /// <summary>
        /// Sets bool for force transition.
        /// </summary>
        public void SetForceTransition()
        {
            _forceTransition = true;
        }

        /// <summary>
        /// Sets visibility of the summary to main UI.
        /// </summary>
        public void SetVisible( bool visible, bool force = false )
        {
            // Before the paper appears, its content is refreshed through SetContent(true), which
            // reads the planned action data.
            _enabled = visible;

            if ( visible )
            {
                _craftingSummary.SetContent( true );
            }

            if ( force )
            {
                if ( visible )
                {
                    _animator.Play( STATE_VISIBLE );
                }
                else
                {
                    _animator.Play( STATE_HIDDEN );
                }
            }

            _animator.SetBool( VAR_VISIBLE, visible );
        }

        /// <summary>
        /// Main method that animations are starting with.
        /// </summary>
        public void Show( bool visible )
        {
            if ( _transition )
            {
                _queuedTransition = true;
            }
            else
            {
                StartCoroutine( Transition( visible ) );
            }
        }

        // Check if animator is in the state that is specified
        private bool IsAnimatorInState( string state )
        {
            return _animator.GetCurrentAnimatorStateInfo( 0 ).IsName( state );
        }

        // Coroutine logic
        private IEnumerator Transition( bool visible )
        {
            _transition = true;

            _itemSelectionPanel.interactable = false;
            // A show request while the paper is already shown takes the hide branch, so Show(true)
            // on a visible paper hides it.
            if ( visible && !_enabled )
            {
                SetVisible( true );
                while ( !IsAnimatorInState( STATE_VISIBLE ) )
                {
                    yield return null;
                }
            }
            else
            {
                SetVisible( false );
                while ( !IsAnimatorInState( STATE_HIDDEN ) )
                {
                    yield return null;
                }
            }

            // The queued follow-up always reverses the direction just completed, whatever the
            // queued call asked for; _transition and the disabled panel carry over into it.
            if ( _queuedTransition )
            {
                StartCoroutine( Transition( !visible ) );
                _queuedTransition = false;
            }
            else
            {
                _transition = false;
                _itemSelectionPanel.interactable = true;   
            }

        }

        public bool Ready
        {
            get
            {
                // False only while a transition runs and another is already queued.
                return !_transition || !_queuedTransition;
            }
        }
    }
}
