/*
 * Plays the sound named by a shared SoundSlot asset when a sprite or UI element is clicked. The
 * abstract player only holds the slot, and each subclass chooses how playback starts: sprite
 * clicks go through OnMouseUpAsButton and GameManager's PlaySoundInvoke coroutine, UI clicks call
 * PlaySound directly and keep the returned event instance, and the toggle variant plays only while
 * its toggle is on. The setter component locates a player in Start and, whenever it is enabled
 * with a known player, writes its own slot into that player, so different setters can change which
 * sound one player uses.
 */
using System.Collections;
using FMOD.Studio;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
    public abstract class OnClickSoundPlayer : MonoBehaviour
    {
        #region Fields
        [SerializeField, Tooltip("The sound event set in this SoundSlot will be played back on click by this script. If null is set, the sound will not be played.")]
        protected SoundSlot _soundSlot;
        #endregion

        #region Properties
        public SoundSlot SoundSlot
        {
            get { return _soundSlot; }
            set { _soundSlot = value; }
        }
        #endregion
    }

    public class OnClickSoundSlotSetter : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private OnClickSoundPlayer _soundPlayer;
        [SerializeField]
        private SoundSlot _soundSlot;
        #endregion

        #region LifecycleMethods
        void Start()
        {
            FindSoundPlayerInParents();
        }

        void OnEnable()
        {
            if (_soundPlayer != null)
            {
                _soundPlayer.SoundSlot = _soundSlot;
            }
        }
        #endregion

        #region Private Methods
        private void FindSoundPlayerInParents()
        {
            // A player assigned in the inspector skips the search.
            if (_soundPlayer == null)
            {
                Transform tr = transform;

                // The search starts at this object's own transform and climbs the parent chain,
                // stopping at the first OnClickSoundPlayer or at the root.
                while (_soundPlayer == null && tr != null)
                {
                    _soundPlayer = tr.GetComponent<OnClickSoundPlayer>();
                    if (_soundPlayer == null)
                    {
                        tr = tr.parent;
                    }
                }

                if (_soundPlayer == null)
                {
                    Debug.LogWarning("No OnClickSoundPlayer found in parents of " + transform.name);
                }
            }
        }
        #endregion
    }

    public class OnSpriteClickedSoundPlayer : OnClickSoundPlayer
    {
        #region Methods
        private void OnMouseUpAsButton()
        {
            // The click is ignored while HandCursor reports the pointer over a UI object, and also
            // when the slot is missing or names no event.
            if (!HandCursor.Instance.IsPointerOverGameObject() && _soundSlot != null && !string.IsNullOrEmpty(_soundSlot.SoundEventName))
            {
                GameManager.Instance.PlaySoundInvoke(PlaySound());
            }
        }

        /// <summary>
        /// Same checks as a click, without the pointer test, so code or UI events can trigger the
        /// sound.
        /// </summary>
        public void InvokePlaySound()
        {
            if (_soundSlot != null && !string.IsNullOrEmpty(_soundSlot.SoundEventName))
            {
                GameManager.Instance.PlaySoundInvoke(PlaySound());
            }
        }
        #endregion

        #region Methods
        public IEnumerator PlaySound()
        {
            // The returned event instance is discarded; the coroutine plays the sound on its first
            // step and then ends.
            AudioManager.PlaySoundAndReturnInstance(_soundSlot.SoundEventName);
            yield return null;
        }
        #endregion
    }

    public class OnUIClickedSoundPlayer : OnClickSoundPlayer
    {
        #region Fields
        private EventInstance _playEvent;
        #endregion

        #region Methods
        public EventInstance FModEvent
        { 
            get { return _playEvent; }
        }
        
        public virtual void PlaySound()
        {
            if (_soundSlot != null && !string.IsNullOrEmpty(_soundSlot.SoundEventName))
            {
                // The instance is kept so that FModEvent exposes the most recently started event;
                // if the slot is empty, the previous instance is left in place.
                _playEvent = AudioManager.PlaySoundAndReturnInstance(_soundSlot.SoundEventName);
            }
        }
        #endregion
    }
    
    public class OnUIToggleClickedSoundPlayer : OnUIClickedSoundPlayer
    {
        #region Fields
        [SerializeField]
        private Toggle _toggle;
        #endregion
        
        #region Methods
        public override void PlaySound()
        {
            // The toggle's state is read at the moment of the call, and _toggle must be assigned.
            if (_toggle.isOn)
            {
                base.PlaySound();
            }
        }
        #endregion
    }
}
