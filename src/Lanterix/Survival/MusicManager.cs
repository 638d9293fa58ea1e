/*
 * Starts a music event and an ambient event through FMOD when the scene starts, and stops playback
 * per mixer bus. The music instance is kept in _musicEvent so SetMusicParameter can change its
 * MusicPar parameter and restart it. The ambient instance is started and not kept, so it can only
 * be stopped through a bus.
 */
using RG.Core;
using RG.Lanterix.Common;

using FMODUnity;
using FMOD.Studio;
using UnityEngine;

using STOP_MODE = FMOD.Studio.STOP_MODE;
using UnityEngine.Events;

namespace RG.Lanterix.Survival
{
    public class MusicManager : MonoBehaviour
    {
        [SerializeField, Tooltip("The music event set in this SoundSlot will be played back on start by this script.")]
        private SoundSlot _music;

        [SerializeField, Tooltip("The ambient event set in this SoundSlot will be played back on start by this script.")]
        private SoundSlot _ambient;

        [SerializeField]
        private float _startMusicParameter = 0f;

        private EventInstance _musicEvent;

        /// <summary>
        /// Bus paths used by StopMusic. The default "bus:/" is FMOD's master bus path, so a path
        /// left unchanged stops every event.
        /// </summary>
        [SerializeField]
        private string _musicBus = "bus:/";

        [SerializeField]
        private string _animationBus = "bus:/";

        [SerializeField]
        private string _sfxBus = "bus:/";

        // Use this for initialization
        void Start()
        {
            // A missing slot or an empty event name only logs a warning and starts nothing.
            if (_music != null && !string.IsNullOrEmpty(_music.SoundEventName))
            {
                _musicEvent = FMODUnity.RuntimeManager.CreateInstance(_music.SoundEventName);
                _musicEvent.setParameterValue("MusicPar", _startMusicParameter);
                _musicEvent.start();
            }
            else
            {
                Debug.LogWarning("Music SoundSlot not set or invalid in MusicManager.");
            }

            if(_ambient != null && !string.IsNullOrEmpty(_ambient.SoundEventName))
            {
                FMODUnity.RuntimeManager.CreateInstance(_ambient.SoundEventName).start();
            }
            else
            {
                Debug.LogWarning("Ambient SoundSlot not set or invalid in MusicManager.");
            }
        }

        /// <summary>
        /// Stops all events on the music, animation and sfx buses with fade-out. Each bus is
        /// checked on its own, so one empty path only skips that bus.
        /// </summary>
        public void StopMusic()
        {
            if (!string.IsNullOrEmpty(_musicBus))
            {
                Bus bus = FMODUnity.RuntimeManager.GetBus(_musicBus);
                bus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
            }
            else
            {
                Debug.LogWarning("MusicBus not properly set in MusicManager");
            }

            if (!string.IsNullOrEmpty(_animationBus))
            {
                Bus bus = FMODUnity.RuntimeManager.GetBus(_animationBus);
                bus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
            }
            else
            {
                Debug.LogWarning("AnimationBus not properly set in MusicManager");
            }

            if (!string.IsNullOrEmpty(_sfxBus))
            {
                Bus bus = FMODUnity.RuntimeManager.GetBus(_sfxBus);
                bus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
            }
            else
            {
                Debug.LogWarning("SfxBus not properly set in MusicManager");
            }
        }

        /// <summary>
        /// Fades out everything on the music bus, then sets MusicPar and starts _musicEvent again;
        /// FMOD restarts an instance that is already playing.
        /// </summary>
        public void SetMusicParameter(float parameter)
        {
            Bus bus = FMODUnity.RuntimeManager.GetBus(_musicBus);
            bus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
            _musicEvent.setParameterValue("MusicPar", parameter);
            _musicEvent.start();
        }
    }
}
