// Stand-in for FMOD for Unity's StudioEventEmitter component and the [EventRef] marker of event path
// fields: the emitter owns one instance of its Event, made when first needed.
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

        public EventInstance EventInstance
        {
            get
            {
                if (!instance.isValid() && !string.IsNullOrEmpty(Event)) instance = RuntimeManager.CreateInstance(Event);
                return instance;
            }
        }

        public void SetParameter(string name, float value)
        {
            EventInstance.setParameterValue(name, value);
        }

        public void Play()
        {
            EventInstance.start();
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
