// Stand-in for UnityEngine.Playables: playables with inputs and weights, behaviours with their callbacks, graphs and assets.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public struct FrameData
    {
        public float deltaTime;
    }

    public interface IPlayableBehaviour { }

    /// <summary>Script logic of a playable; the director calls these as the engine does.</summary>
    public class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        internal PlayableBehaviour Copy() => (PlayableBehaviour)MemberwiseClone();
    }

    /// <summary>A node of a graph: its behaviour and its weighted inputs.</summary>
    public class Playable
    {
        internal PlayableBehaviour behaviour;
        readonly List<Playable> _inputs = new List<Playable>();
        readonly List<float> _weights = new List<float>();

        public int GetInputCount() => _inputs.Count;
        public Playable GetInput(int inputIndex) => _inputs[inputIndex];
        public float GetInputWeight(int inputIndex) => _weights[inputIndex];
        public void SetInputWeight(int inputIndex, float weight) => _weights[inputIndex] = weight;

        public void SetInputCount(int count)
        {
            while (_inputs.Count < count) { _inputs.Add(null); _weights.Add(0f); }
            if (_inputs.Count > count) { _inputs.RemoveRange(count, _inputs.Count - count); _weights.RemoveRange(count, _weights.Count - count); }
        }

        public void ConnectInput(int inputIndex, Playable input, float weight = 0f)
        {
            if (inputIndex >= _inputs.Count) SetInputCount(inputIndex + 1);
            _inputs[inputIndex] = input;
            _weights[inputIndex] = weight;
        }
    }

    public class ScriptPlayable<T> : Playable where T : PlayableBehaviour, new()
    {
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return Create(graph, null, inputCount);
        }

        /// <summary>The behaviour is a copy of the template, or a new one without a template.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            var playable = new ScriptPlayable<T> { behaviour = template != null ? template.Copy() : new T() };
            playable.SetInputCount(inputCount);
            graph?.playables.Add(playable);
            return playable;
        }

        public T GetBehaviour() => (T)behaviour;
    }

    /// <summary>The set of playables made for one play of a director.</summary>
    public class PlayableGraph
    {
        internal readonly List<Playable> playables = new List<Playable>();
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => double.PositiveInfinity;
    }
}
