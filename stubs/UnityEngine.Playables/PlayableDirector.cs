// Stand-in for UnityEngine.Playables.PlayableDirector: plays a PlayableAsset on game time, one evaluation a frame; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public enum DirectorWrapMode { Hold, Loop, None }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.Hold;
        public double time;
        public PlayState state { get; private set; } = PlayState.Paused;
        public double duration => playableAsset != null ? playableAsset.duration : 0d;

        readonly Dictionary<Object, Object> _bindings = new Dictionary<Object, Object>();
        PlayableGraph _graph;
        Playable _root;

        public void SetGenericBinding(Object key, Object value) => _bindings[key] = value;
        public Object GetGenericBinding(Object key) => key != null && _bindings.TryGetValue(key, out var v) ? v : null;

        /// <summary>Builds the graph on the first play (OnGraphStart on every behaviour) and evaluates the current time.</summary>
        public void Play()
        {
            if (playableAsset == null) return;
            if (_graph == null)
            {
                _graph = new PlayableGraph();
                _root = playableAsset.CreatePlayable(_graph, gameObject);
                foreach (var p in _graph.playables) p.behaviour?.OnGraphStart(p);
            }
            // Only OnGraphStart is called when play starts; Unity also calls OnBehaviourPlay on
            // the graph's playables at that point.
            state = PlayState.Playing;
            Evaluate(0f);
        }

        /// <summary>Ends the play: OnGraphStop on every behaviour, time back to 0.</summary>
        public void Stop()
        {
            state = PlayState.Paused;
            time = 0d;
            if (_graph == null) return;
            foreach (var p in _graph.playables) p.behaviour?.OnGraphStop(p);
            _graph = null;
            _root = null;
        }

        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration)
            {
                if (extrapolationMode == DirectorWrapMode.None) { Stop(); return; }
                time = extrapolationMode == DirectorWrapMode.Loop && duration > 0d ? time % duration : duration;
            }
            Evaluate(Time.deltaTime);
        }

        void Evaluate(float deltaTime)
        {
            // Only the root behaviour gets ProcessFrame here; Unity's director calls it on the
            // graph's other playables too.
            _root?.behaviour?.ProcessFrame(_root, new FrameData { deltaTime = deltaTime }, this);
        }
    }
}
