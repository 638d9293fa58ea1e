using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Common {
    /// <summary>
    /// Class controlling loading obscurer
    /// </summary>
    public class LoadingObscurerController : MonoBehaviour {

		/// <summary>
		/// Name of animation state in animator that shows obscurer
		/// </summary>
		public string obscurerShowStateName = "LoadingObscurer_Show";

		/// <summary>
		/// Name of animation state in animator when obscurer is fully visible
		/// </summary>
		public string obscurerVisibleStateName = "LoadingObscurer_Visible";

		/// <summary>
		/// Name of animation state in animator that hides obscurer
		/// </summary>
		public string obscurerHideStateName = "LoadingObscurer_Hide";

		/// <summary>
		/// Name of animation state in animator when obscurer is fully hidden
		/// </summary>
		public string obscurerHiddenStateName = "LoadingObscurer_Hidden";

		/// <summary>
		/// Is obscurer visible without animation
		/// </summary>
		public bool IsObscurerVisible { get; private set; }

		/// <summary>
		/// Reference to animator playing animation of obscurer
		/// </summary>
		private Animator _animator;

		/// <summary>
		/// Was object initialized, meaning, is animator assigned
		/// </summary>
		private bool _initialized = false;

		private void Awake() {
			CheckAnimatorInitialization();
		}

		/// <summary>
		/// Plays animation of obscurer appearing
		/// </summary>
		public IEnumerator ShowObscurer() {
			// Set before the animation starts, so the flag reads true for the whole show
			// animation.
			IsObscurerVisible = true;
			CheckAnimatorInitialization();
			yield return PlayAnimUntil(obscurerShowStateName, obscurerVisibleStateName);
		}

		/// <summary>
		/// Plays animation of obscurer disappearing
		/// </summary>
		public IEnumerator HideObscurer() {
			CheckAnimatorInitialization();
			yield return PlayAnimUntil(obscurerHideStateName, obscurerHiddenStateName);
			// Cleared only after the hide animation ends, so the flag stays true while the
			// obscurer is still fading out.
			IsObscurerVisible = false;
		}

		/// <summary>
		/// Update loading obscurer to HIDDEN state without currently playing animation. Sets as well IsObscurerVisible to false
		/// </summary>
		public void InstantlyHideObscurer() {
			IsObscurerVisible = false;
			CheckAnimatorInitialization();
			// Jumps straight to the end state, so no waiting coroutine is needed.
			_animator.Play(obscurerHiddenStateName);
		}

		/// <summary>
		/// Update loading obscurer to VISIBLE state without currently playing animation. Sets as well IsObscurerVisible to true
		/// </summary>
		public void InstantlyShowObscurer() {
			IsObscurerVisible = true;
			CheckAnimatorInitialization();
			_animator.Play(obscurerVisibleStateName);
		}
		
		/// <summary>
		/// Wait until animation is finished when playing from METHOD START STATE to METHOD FINISH STATE
		/// </summary>
		/// <param name="startStateName">Name of state in animator where animation is starting from</param>
		/// <param name="finishStateName">Name of state in animator where animation is finishing</param>
		private IEnumerator PlayAnimUntil(string startStateName, string finishStateName) {
			_animator.Play(startStateName);
			// The loop stops once layer 0 plays the clip named like the finish state, so each
			// finish state's clip must carry that same name; it also stops at once when no clip is
			// playing, so an empty state ends the wait early.
			while (_animator.GetCurrentAnimatorClipInfo(0).Length > 0 && _animator.GetCurrentAnimatorClipInfo(0) [0].clip.name != finishStateName) {
				yield return null;
			}
		}
		
		/// <summary>
		/// Get animator from object controlled by this script
		/// </summary>
		private void CheckAnimatorInitialization() {
			// The animator is fetched lazily, because the public methods can be called before
			// Awake has run.
			if (!_initialized) {
				_animator = GetComponent<Animator>();
				_initialized = true;
			}
		}
    }
}
