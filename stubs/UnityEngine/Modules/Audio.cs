// Stand-in for UnityEngine's audio module: nothing is heard; the listener's pause flag is kept.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
