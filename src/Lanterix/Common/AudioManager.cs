using System;
using System.Collections;
using FMOD.Studio;
using FMODUnity;
using RG.Core.Base;
using UnityEngine;
using STOP_MODE = FMOD.Studio.STOP_MODE;

namespace RG.Lanterix.Common
{
    /**
     * @class AudioManager
     * @brief Static object that manages audio playing in game.
     */
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// The first AudioManager to Awake becomes the instance; later copies destroy their own
        /// GameObject.
        /// </summary>
        private static AudioManager _instance;

        [SerializeField]
        private string[] _musicBusNames;
        [SerializeField]
        private string[] _sfxBusNames;
        [SerializeField]
        private string[] _uiBusNames;

        private bool _initialized = false;

        private Bus[] _musicBuses;
        private Bus[] _sfxBuses;
        private Bus[] _uiBuses;
        private EventInstance _musicEventInstance;

        private const string PITCH_PARAM_NAME = "Pitch";
        private const string PAN_PARAM_NAME = "Pan";

        /// <summary>
        /// Cached so the emitter polling loop does not allocate a new wait object every tenth of a
        /// second.
        /// </summary>
        private readonly WaitForSeconds WAIT_FOR_TENTH_OF_SECOND = new WaitForSeconds(0.1f);

        #region Properties

        /**
         * @brief Current instance of AudioManager
         */
        public static AudioManager Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Initialization

        // Init function
        private void Awake()
        {
            //If there is already an instance of this object. Destroy yourself to ensure there is only one.
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            //Initializes the buses
            Initialize();
        }

        /// <summary>
        /// Guarded so bus lookup runs only once, even if it is called again after Awake.
        /// </summary>
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            InitializeBuses();

            _initialized = true;
        }

        //Find all the buses from the RuntimeManager
        private void InitializeBuses()
        {
            InitializeFmodBuses(_musicBusNames, ref _musicBuses);
            InitializeFmodBuses(_sfxBusNames, ref _sfxBuses);
            InitializeFmodBuses(_uiBusNames, ref _uiBuses);
        }

        /// <summary>
        /// Allocates the array only when it is null, sized to the name list. An array that already
        /// exists keeps its length, so there must be at least as many slots as names.
        /// </summary>
        private void InitializeFmodBuses(string[] names, ref Bus[] buses)
        {
            if (buses == null)
            {
                buses = new Bus[names.Length];
            }

            for (int i = 0; i < names.Length; ++i)
            {
                buses[i] = GetBus(names[i]);
            }
        }

        /// <summary>
        /// A lookup failure is logged, and an invalid Bus is returned instead of throwing. Callers
        /// check isValid().
        /// </summary>
        private Bus GetBus(string busName)
        {
            try
            {
                return RuntimeManager.GetBus(busName);
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }

            return new Bus();
        }
        #endregion

        #region Functions

        /**
         * @brief Returns volume of given bus name.
         * @param busName - name of bus that should be sought.
         */
        public float GetVolume(string busName)
        {
            var bus = GetBus(busName);
            return GetVolume(bus);
        }

        /**
         * @brief Returns volume of given bus.
         * @param bus - bus, for which volume should be retrieved.
         */
        private float GetVolume(Bus bus)
        {
            float volumeDb = 0;
            float finalVolume = 0;
            // An invalid or missing bus reads as volume 0.
            if (bus.isValid())
            {
                bus.getVolume(out finalVolume, out volumeDb);
            }
            return finalVolume;
        }

        /**
         * @brief Returns first valid volume from list of buses
         * @param bus - list of buses, for which volume should be retrieved.
         */
        private float GetFirstValidBusVolume(Bus[] buses)
        {
            float volume = 0;
            for (int i = 0; i < buses.Length; i++)
            {
                if (buses[i].isValid())
                {
                    volume = GetVolume(buses[i]);
                    break;
                }
            }

            return volume;
        }

        /**
         * @brief Sets volume of given bus name.
         * @param busName - name of bus that should be sought.
         * @param volume - volume value [0;1]
         */
        public void SetVolume(string busName, float volume)
        {
            var bus = GetBus(busName);
            SetVolume(bus, volume);
        }

        /**
         * @brief Sets volume of given bus.
         * @param bus - volume should be set for this bus.
         * @param volume - volume value [0;1]
         */
        private void SetVolume(Bus bus, float volume)
        {
            if (bus.isValid())
            {
                bus.setVolume(volume);
            }
        }

        /**
         * @brief Sets volume of array of given buses.
         * @param bus - array of buses for which volume should be set.
         * @param volume - volume value [0;1]
         */
        private void SetVolume(Bus[] buses, float volume)
        {
            for (int i = 0; i < buses.Length; ++i)
            {
                SetVolume(buses[i], volume);
            }
        }

        /**
         * @brief Mutes/Unmutes given bus by bus name.
         * @param busName - name of bus that should be sought.
         * @param muted - new muted state
         */
        public void SetMuted(string busName, bool muted)
        {
            Bus bus = GetBus(busName);
            SetMuted(bus, muted);
        }
        
        /**
         * @brief Mutes/Unmutes given bus.
         * @param bus - mute/unmutes given bus.
         * @param muted - new muted state
         */
        private void SetMuted(Bus bus, bool muted)
        {
            if (bus.isValid())
            {
                bus.setMute(muted);
            }
        }

        /**
         * @brief Mutes/Unmutes all given buses.
         * @param busus - array of buses for which muted state should be set.
         * @param muted - new muted state
         */
        private void SetMuted(Bus[] buses, bool muted)
        {
            for (int i = 0; i < buses.Length; ++i)
            {
                SetMuted(buses[i], muted);
            }
        }

        /**
         * @brief Returns Muted state of given bus.
         * @param busName - name of the bus
         */
        public bool IsMuted(string busName)
        {
            Bus bus = GetBus(busName);
            return IsMuted(bus);
        }

        /**
         * @brief Returns Muted state of given bus.
         * @param bus - bus
         */
        private bool IsMuted(Bus bus)
        {
            // An invalid bus counts as muted, so a group of missing buses reports muted.
            bool muted = true;
            if (bus.isValid())
            {
                bus.getMute(out muted);
            }
            return muted;
        }

        /**
         * @brief Are all buses given muted?
         * @param bus - array of buses
         */
        private bool IsMuted(Bus[] buses)
        {
            bool isMuted = true;
            for (int i = 0; i < buses.Length; ++i)
            {
                isMuted &= IsMuted(buses[i]);
            }
            return isMuted;
        }

        /**
         * @brief Sets paused state of all playing events
         * @param paused - paused state
         */
        public void SetPausedAll(bool paused)
        {
            // Skipped before FMOD's runtime is initialized, to avoid calling an uninitialized
            // system.
            if (!RuntimeManager.IsInitialized)
            {
                return;
            }

            RuntimeManager.PauseAllEvents(paused);
        }

        /**
         * @brief Sets paused state of bus by name
         * @param busName - name of bus
         * @param paused - paused state
         */
        public void SetPaused(string busName, bool paused)
        {
            Bus bus = GetBus(busName);
            SetPaused(bus, paused);
        }

        /**
         * @brief Sets paused state of bus
         * @param bus - bus
         * @param paused - paused state
         */
        private void SetPaused(Bus bus, bool paused)
        {
            if (bus.isValid())
            {
                bus.setPaused(paused);
            }
        }

        /**
         * @brief Sets paused state of list of buses
         * @param bus - list of bus
         * @param paused - paused state
         */
        private void SetPaused(Bus[] buses, bool paused)
        {
            for (int i = 0; i < buses.Length; ++i)
            {
                SetPaused(buses[i], paused);
            }
        }

        /**
         * @brief Returns paused state of bus by name.
         * @param busName - name of bus
         */
        public bool IsPaused(string busName)
        {
            Bus bus = GetBus(busName);
            return IsPaused(bus);
        }

        /**
         * @brief Returns paused state of bus.
         * @param bus - bus
         */
        private bool IsPaused(Bus bus)
        {
            // Unlike IsMuted, an invalid bus counts as not paused.
            bool paused = false;
            if (bus.isValid())
            {
                bus.getPaused(out paused);
            }
            return paused;
        }

        /**
         * @brief Are all buses paused?
         * @param bus - list of buses
         */
        private bool IsPaused(Bus[] buses)
        {
            bool isPaused = true;
            for (int i = 0; i < buses.Length; ++i)
            {
                isPaused &= IsPaused(buses[i]);
            }
            return isPaused;
        }

        /**
         * @brief Stops playing any music/SFX by bus name immediately.
         * @param busName - name of bus
         */
        public void StopPlayingImmediately(string busName)
        {
            Bus bus = GetBus(busName);
            StopPlayingImmediately(bus);
        }
        
        /**
         * @brief Stops playing any music/SFX by bus immediately.
         * @param bus - bus, of which event should stop playing
         */
        private void StopPlayingImmediately(Bus bus)
        {
            // No validity check; an invalid bus is passed straight to FMOD.
            bus.stopAllEvents(STOP_MODE.IMMEDIATE);
        }
        
        /**
         * @brief Stops playing any music/SFX by bus immediately.
         * @param buses - array of buses, of which event should stop playing
         */
        private void StopPlayingImmediately(Bus[] buses)
        {
            for (int i = 0; i < buses.Length; ++i)
            {
                StopPlayingImmediately(buses[i]);
            }
        }

        /**
         * @brief Stops playing any music/SFX by bus with fade out.
         * @param busName - name of bus
         */
        public void StopPlayingFadeOut(string busName)
        {
            Bus bus = GetBus(busName);
            StopPlayingFadeOut(bus);
        }

        /**
         * @brief Stops playing any music/SFX by bus with fade out.
         * @param bus - bus, of which event should stop playing
         */
        private void StopPlayingFadeOut(Bus bus)
        {
            bus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
        }
        
        /**
         * @brief Stops playing any music/SFX by buses with fade out.
         * @param buses - array of buses, of which event should stop playing
         */
        private void StopPlayingFadeOut(Bus[] buses)
        {
            for (int i = 0; i < buses.Length; ++i)
            {
                StopPlayingFadeOut(buses[i]);
            }
        }

        /**
         * @brief Spawns FMOD Emitter and plays the sound with it
         * @param eventRef - FMOD event reference
         * @param transform - transform where the sound should be played
         * @param volume - Volume of the sound
         * @param pitch - pitch of the sound
         * @param pan - pan of the sound
         */
        public static void PlaySoundAtPoint(string eventRef, Transform transform, float volume = 1, float pitch = 1, float pan = 0)
        {
            // The emitter's GameObject is named after the event and placed at the transform's
            // position. It does not follow the transform afterwards.
            StudioEventEmitter emitter = SpawnNewEmitter(eventRef, transform.position);

            if(emitter == null)
            {
                return;
            }

            emitter.Event = eventRef;

            // The emitter makes its event instance in Play, so the settings follow it.
            emitter.Play();

            emitter.SetParameter(PAN_PARAM_NAME, pan);
            emitter.SetParameter(PITCH_PARAM_NAME, pitch);
            emitter.EventInstance.setVolume(volume);

            // Needs an AudioManager instance to run the cleanup coroutine; Instance being null
            // here throws.
            Instance.StartCoroutine(DestroyEmitterWhenFinished(emitter));
        }

        private static IEnumerator DestroyEmitterWhenFinished(StudioEventEmitter emitter)
        {
            if (emitter == null)
            {
                yield return null;
            }

            // Polls every 0.1 s and destroys the emitter's GameObject once playback ends.
            while (emitter.IsPlaying())
            {
                if (emitter == null)
                {
                    break;
                }

                yield return Instance.WAIT_FOR_TENTH_OF_SECOND;
            }

            if (emitter != null && emitter.gameObject != null)
            {
                Destroy(emitter.gameObject);
            }
        }

        private static StudioEventEmitter SpawnNewEmitter(string name, Vector3 position)
        {
            var obj = new GameObject(name);
            obj.transform.SetPositionAndRotation(position, Quaternion.identity);
            return obj.AddComponent<StudioEventEmitter>();
        }

        /**
         * @brief Use when we want to play sound with a parameter and we want to edit it. Example, if you have a laser beam that's sound playing, you are able to modulate the parameter with this function
         * @param eventRef - FMOD event reference
         * @param paramName - the name of the parameter
         * @param paramValue - the value of the parameter
         * @param volume - Volume of the sound
         * @param pitch - pitch of the sound
         * @param pan - pan of the sound
         */

        public static void PlaySoundWithParameter(string eventRef, string paramName, float paramValue, float volume = 1, float pitch = 1, float pan = 0)
        {
            // No validity check here. When FMOD is not initialized, the calls act on an empty
            // instance.
            EventInstance instance = CreateEventInstance(eventRef, volume, pitch, pan);
            instance.setParameterValue(paramName, paramValue);
            instance.start();

            // Release after start lets FMOD free the instance when it finishes; the caller cannot
            // control it afterwards.
            instance.release();
        }
        public static void PlaySound(string eventRef, float volume = 1, float pitch = 1, float pan = 0)
        {
            PlaySoundAndReturnInstance(eventRef, volume, pitch, pan);
        }

        /**
         * @brief Useful for later destroying audio objects
         * @param eventRef - FMOD event reference
         * @param volume - Volume of the sound
         * @param pitch - pitch of the sound
         * @param pan - pan of the sound
         */
        public static EventInstance PlaySoundAndReturnInstance(string eventRef, float volume = 1, float pitch = 1, float pan = 0)
        {
            // The instance is already released when returned, so it stays usable only until
            // playback ends.
            EventInstance instance = CreateEventInstance(eventRef, volume, pitch, pan);

            if (instance.isValid())
            {
                instance.start();
                instance.release();
            }
            
            return instance;
        }

        /**
         * @brief Simple function for playing sound when the audio manager has a coroutine running and is capable of coroutining.
         * @param eventRef - FMOD event reference
         * @param delayTime - delay time of the sound
         * @param volume - Volume of the sound
         * @param pitch - pitch of the sound
         * @param pan - pan of the sound
         */
        public static void PlaySoundDelayed(string eventRef, float delayTime, float volume = 1, float pitch = 1, float pan = 0)
        {
            EventInstance instance = CreateEventInstance(eventRef, volume, pitch, pan);

            // Without an AudioManager instance, the created instance is neither started nor
            // released.
            if(_instance != null && instance.isValid())
            {
                _instance.StartCoroutine(_instance.PlaySoundDelayedCoroutine(instance, delayTime));
            }

        }

        private IEnumerator PlaySoundDelayedCoroutine(EventInstance eventInstance, float delayTime)
        {
            // Uses scaled time, so the delay stretches when Time.timeScale is changed and never
            // ends at timeScale 0.
            yield return new WaitForSeconds(delayTime);

            if (eventInstance.isValid())
            {
                eventInstance.start();
                eventInstance.release();
            }
        }
       
        //Create Event Instance
        private static EventInstance CreateEventInstance(string eventRef, float volume, float pitch, float pan)
        {
            // Returns an invalid instance before FMOD is initialized, and callers check isValid().
            if (!RuntimeManager.IsInitialized)
            {
                return new EventInstance();
            }
            
            var instance = RuntimeManager.CreateInstance(eventRef);
            instance.setParameterValue(PITCH_PARAM_NAME, pitch);
            instance.setParameterValue(PAN_PARAM_NAME, pan);
            instance.setVolume(volume);

            return instance;
        }

        public static void StopSound(EventInstance eventInstance, STOP_MODE stopMode)
        {
            if (eventInstance.isValid())
            {
                eventInstance.stop(stopMode);
            }
        }

        /**
         * @brief Plays the music immediately on specific situations, ie for game reset.
         */
        public void PlayMusicImmediately(string eventRef, float volume = 1, float pitch = 1, float pan = 0.5f)
        {
            PlayMusic(eventRef, volume, pitch, pan, STOP_MODE.IMMEDIATE);
        }

        /**
         * @brief Plays the music with fade
         */
        public void PlayMusicFadeOut(string eventRef, float volume = 1, float pitch = 1, float pan = 0.5f)
        {
            PlayMusic(eventRef, volume, pitch, pan, STOP_MODE.ALLOWFADEOUT);
        }

        /// <summary>
        /// Only one music event exists at a time. The old one is stopped with the given mode and
        /// released before the new one is created.
        /// </summary>
        private void PlayMusic(string eventRef, float volume, float pitch, float pan, STOP_MODE stopMode)
        {
            //if the event instance does not exist yet, create it and play
            if (!_musicEventInstance.isValid())
            {
                _musicEventInstance = CreateEventInstance(eventRef, volume, pitch, pan);
            }
            else
            {
                //If it's not stopped yet, we stop it
                PLAYBACK_STATE playbackState;
                _musicEventInstance.getPlaybackState(out playbackState);

                if (playbackState != PLAYBACK_STATE.STOPPED)
                {
                    _musicEventInstance.stop(stopMode);
                }

                // Release frees the old instance once it finishes, so a fade-out can still
                // complete after the reference has been replaced.
                _musicEventInstance.release();
                _musicEventInstance = CreateEventInstance(eventRef, volume, pitch, pan);
            }

            //Plays the music if it exists.
            _musicEventInstance.start();
        }

        /**
         * @brief Changes the value of the parameter of the music event.
         */
        public void SetMusicEventParameter(string paramName, float paramValue)
        {
            if (!_musicEventInstance.isValid())
            {
                return;
            }

            _musicEventInstance.setParameterValue(paramName, paramValue);
        }

        public float GetMusicEventParameter(string paramName)
        {
            if (!_musicEventInstance.isValid())
            {
                return 0.0f;
            }

            ParameterInstance parameter;
            _musicEventInstance.getParameter(paramName, out parameter);

            if (!parameter.isValid())
            {
                return 0.0f;
            }

            float value = 0f;
            parameter.getValue(out value);

            return value;
        }


        #region Music Functions

        /**
        * @brief Returns volume of music busses.
        */
        public float GetMusicVolume()
        {
            // Before Initialize, the group getters return defaults and the setters do nothing.
            if (!_initialized)
            {
                return 0;
            }

            return GetFirstValidBusVolume(_musicBuses);
        }

        /**
         * @brief Sets volume of music busses.
         * @param volume - volume value [0;1]
         */
        public void SetMusicVolume(float volume)
        {
            if (!_initialized)
            {
                return;
            }

            SetVolume(_musicBuses, volume);
        }

        /**
         * @brief Mutes/Unmutes all music busses.
         * @param muted - new muted state
         */
        public void SetMusicMuted(bool muted)
        {
            if (!_initialized)
            {
                return;
            }

            SetMuted(_musicBuses, muted);
        }

        /**
         * @brief Are all music busses muted?
         */
        public bool IsMusicMuted()
        {
            // Reports false before initialization, even though an uninitialized bus would count as
            // muted.
            if (!_initialized)
            {
                return false;
            }

            return IsMuted(_musicBuses);
        }

        public bool IsSfxMuted()
        {
            if (!_initialized)
            {
                return false;
            }

            return IsMuted(_sfxBuses);
        }

        /**
         * @brief Sets paused state of all music busses.
         * @param paused - paused state
         */
        public void SetMusicPaused(bool paused)
        {
            if (!_initialized)
            {
                return;
            }

            SetPaused(_musicBuses, paused);
        }

        /**
         * @brief Returns paused state of all music busses.
         */
        public bool IsMusicPaused()
        {
            if (!_initialized)
            {
                return false;
            }

            return IsPaused(_musicBuses);
        }

        /**
         * @brief Stops playing some music immidiately.
         */
        public void StopPlayingMusicImmediately()
        {
            if (!_initialized)
            {
                return;
            }

            StopPlayingImmediately(_musicBuses);
        }

        /**
         * @brief Stops playing some music (with fade out).
         */
        public void StopPlayingMusicFadeOut()
        {
            if (!_initialized)
            {
                return;
            }

            StopPlayingFadeOut(_musicBuses);
        }

        #endregion

        #region SFX Functions

        /**
         * @brief Returns volume of SFX busses.
         */
        public float GetSfxVolume()
        {
            if (!_initialized)
            {
                return 0;
            }

            return GetFirstValidBusVolume(_sfxBuses);
        }

        /**
         * @brief Sets volume of SFX busses.
         * @param volume - volume value [0;1]
         */
        public void SetSfxVolume(float volume)
        {
            if (!_initialized)
            {
                return;
            }

            SetVolume(_sfxBuses, volume);
        }

        /**
         * @brief Mutes/Unmutes all SFX busses.
         * @param muted - new muted state
         */
        public void SetSfxMuted(bool muted)
        {
            if (!_initialized)
            {
                return;
            }

            SetMuted(_sfxBuses, muted);
        }

        /**
         * @brief Sets paused state of all SFX busses.
         * @param paused - paused state
         */
        public void SetSfxPaused(bool paused)
        {
            if (!_initialized)
            {
                return;
            }

            SetPaused(_sfxBuses, paused);
        }

        /**
         * @brief Returns paused state of all SFX busses.
         */
        public bool IsSfxPaused()
        {
            if (!_initialized)
            {
                return false;
            }

            return IsPaused(_sfxBuses);
        }

        /**
         * @brief Stops playing some SFX immidiately.
         */
        public void StopPlayingSfxImmediately()
        {
            if (!_initialized)
            {
                return;
            }

            StopPlayingImmediately(_sfxBuses);
        }

        /**
         * @brief Stops playing some SFX (with fade out).
         */
        public void StopPlayingSfxFadeOut()
        {
            if (!_initialized)
            {
                return;
            }

            StopPlayingFadeOut(_sfxBuses);
        }

        #endregion

        #region UI Functions

        /**
         * @brief Returns volume of UI busses.
         */
        public float GetUiVolume()
        {
            if (!_initialized)
            {
                return 0;
            }

            return GetFirstValidBusVolume(_uiBuses);
        }

        /**
         * @brief Sets volume of UI busses.
         * @param volume - volume value [0;1]
         */
        public void SetUiVolume(float volume)
        {
            if (!_initialized)
            {
                return;
            }

            SetVolume(_uiBuses, volume);
        }

        /**
         * @brief Mutes/Unmutes all UI busses.
         * @param muted - new muted state
         */
        public void SetUiMuted(bool muted)
        {
            if (!_initialized)
            {
                return;
            }

            SetMuted(_uiBuses, muted);
        }

        /**
         * @brief Sets paused state of all UI busses.
         * @param paused - paused state
         */
        public void SetUiPaused(bool paused)
        {
            if (!_initialized)
            {
                return;
            }

            SetPaused(_uiBuses, paused);
        }

        /**
         * @brief Returns paused state of all UI busses.
         */
        public bool IsUiPaused()
        {
            if (!_initialized)
            {
                return false;
            }

            return IsPaused(_uiBuses);
        }

        /**
         * @brief Stops playing some UI immidiately.
         */
        public void StopPlayingUiImmediately()
        {
            if (!_initialized)
            {
                return;
            }

            StopPlayingImmediately(_uiBuses);
        }

        /**
         * @brief Stops playing some UI (with fade out).
         */
        public void StopPlayingUiFadeOut()
        {
            if (!_initialized)
            {
                return;
            }

            StopPlayingFadeOut(_uiBuses);
        }

        #endregion

        #endregion
    }
}
