// Stand-in for FMOD for Unity's StudioEventEmitter component and the [EventRef] marker of event path
// fields: the emitter owns one instance of its Event, made when it first plays.
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class EventRefAttribute : PropertyAttribute
    {
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";

        EventInstance instance;

        public EventInstance EventInstance => instance;

        /// <summary>Before the first Play there is no instance, and the value is dropped.</summary>
        public void SetParameter(string name, float value)
        {
            instance.setParameterValue(name, value);
        }

        public void Play()
        {
            if (!instance.isValid() && !string.IsNullOrEmpty(Event)) instance = RuntimeManager.CreateInstance(Event);
            instance.start();
        }

        public bool IsPlaying()
        {
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return instance.isValid() && state != PLAYBACK_STATE.STOPPED;
        }

        void OnDestroy()
        {
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
        }
    }
}
