// Stand-in for UnityEngine.Timeline: timelines of tracks holding clips; a track's mixer gets its clips as inputs,
// weighted 1 while the director's time is inside a clip, and the track's binding as player data.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps { None = 0, Extrapolation = 2, Blending = 16 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color;
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    public class TimelineClip
    {
        public double start;
        public double duration;
        public double end => start + duration;
        public Object asset;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> _clips = new List<TimelineClip>();

        internal List<TimelineClip> clips => _clips;

        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var asset = ScriptableObject.CreateInstance<T>();
            var clip = new TimelineClip { asset = asset, duration = 1d, start = _clips.Count > 0 ? _clips[_clips.Count - 1].end : 0d };
            _clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return ScriptPlayable<PlayableBehaviour>.Create(graph, inputCount);
        }

        /// <summary>The mixer with one input a clip.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var mixer = CreateTrackMixer(graph, owner, _clips.Count);
            for (int i = 0; i < _clips.Count; i++)
                mixer.ConnectInput(i, ((PlayableAsset)_clips[i].asset).CreatePlayable(graph, owner), 0f);
            return mixer;
        }

        public override double duration
        {
            get
            {
                double end = 0d;
                foreach (var c in _clips) end = Math.Max(end, c.end);
                return end;
            }
        }
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> _tracks = new List<TrackAsset>();

        public T CreateTrack<T>(string name) where T : TrackAsset
        {
            var track = ScriptableObject.CreateInstance<T>();
            track.name = name ?? typeof(T).Name;
            _tracks.Add(track);
            return track;
        }

        public override double duration
        {
            get
            {
                double d = 0d;
                foreach (var t in _tracks) d = Math.Max(d, t.duration);
                return d;
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var root = ScriptPlayable<TimelineBehaviour>.Create(graph);
            var behaviour = root.GetBehaviour();
            foreach (var track in _tracks)
            {
                behaviour.tracks.Add(track);
                behaviour.mixers.Add(track.CreatePlayable(graph, owner));
            }
            return root;
        }
    }

    /// <summary>Root of a timeline's graph; the director hands itself in as player data.</summary>
    internal class TimelineBehaviour : PlayableBehaviour
    {
        internal readonly List<TrackAsset> tracks = new List<TrackAsset>();
        internal readonly List<Playable> mixers = new List<Playable>();
        readonly List<Playable> _starting = new List<Playable>();

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var director = (PlayableDirector)playerData;
            for (int t = 0; t < tracks.Count; t++)
            {
                var mixer = mixers[t];
                var clips = tracks[t].clips;
                _starting.Clear();
                for (int i = 0; i < clips.Count; i++)
                {
                    // Weights here are only 0 or 1, so overlapping clips both get 1; in Unity,
                    // overlapping clips that support blending get blended weights.
                    float weight = director.time >= clips[i].start && director.time < clips[i].end ? 1f : 0f;
                    // Only a clip's start is acted on. Unity also calls OnBehaviourPause on a
                    // clip's behaviour when the time leaves the clip, which this stub never does.
                    if (weight > 0f && mixer.GetInputWeight(i) == 0f) _starting.Add(mixer.GetInput(i));
                    mixer.SetInputWeight(i, weight);
                }
                // Only the mixer gets ProcessFrame here, never the clip playables; in Unity a
                // playing clip's behaviour gets ProcessFrame each frame as well.
                mixer.behaviour?.ProcessFrame(mixer, info, director.GetGenericBinding(tracks[t]));
                foreach (var input in _starting) input.behaviour?.OnBehaviourPlay(input, info);
            }
        }
    }
}
