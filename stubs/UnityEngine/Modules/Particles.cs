// Stand-in for UnityEngine's ParticleSystem: nothing is emitted or drawn. A system plays for its duration on game
// time (or until stopped, when it loops); the main module's values are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Kept on the component so the module structs, like the engine's, are views onto it.
        float duration = 5f;
        bool loop = true;
        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        bool playing;
        float started;

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public MainModule main => new MainModule(this);

        public bool isPlaying => playing && (loop || Time.time - started < duration);

        /// <summary>True while this system (and with children, any child system) is playing.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            if (!withChildren) return isPlaying;
            foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps.isPlaying) return true;
            return false;
        }

        public void Play(bool withChildren = true) => Each(withChildren, ps => { if (!ps.isPlaying) ps.started = Time.time; ps.playing = true; });
        public void Stop(bool withChildren = true) => Each(withChildren, ps => ps.playing = false);
        public void Clear(bool withChildren = true) { }

        void Each(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) act(ps);
        }
    }
}
