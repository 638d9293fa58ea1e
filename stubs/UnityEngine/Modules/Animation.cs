// Stand-in for UnityEngine's animation module: Animator with its controller graph, Animation, clips and AnimationCurve.
// Nothing is posed or drawn. An Animator keeps its parameters and walks its controller's states and transitions on
// game time (triggers, bools, ints, floats, exit times, transition durations), worked out whenever it is asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6 }

    public struct AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;
    }

    /// <summary>A state of a controller graph (the engine's editor-side AnimatorState).</summary>
    public class AnimatorState
    {
        public string name;
        public AnimationClip motion;
    }

    /// <summary>A transition of a controller graph; from null means Any State.</summary>
    public class AnimatorStateTransition
    {
        public string from, to;
        public bool hasExitTime;
        public float exitTime = 1f, duration;
        public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
    }

    /// <summary>A controller graph of one layer; the first state is the default one. The scene's maker fills it.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
        internal AnimatorState State(string name) => states.Find(s => s.name == name);
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public RuntimeAnimatorController runtimeAnimatorController;
        string current, next;
        float entered, transitionStart, transitionDuration;

        public void SetBool(string name, bool value) => parameters[name] = value ? 1f : 0f;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        /// <summary>Enters the state from its start at once; a state already playing goes on as it is.</summary>
        public void Play(string stateName)
        {
            Advance();
            if (current == stateName && next == null) return;
            current = stateName; next = null; entered = Time.time;
        }

        public bool IsInTransition(int layerIndex) { Advance(); return next != null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo { name = current };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            Advance();
            var clip = runtimeAnimatorController?.State(current)?.motion;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }

        float Length(string state) { var c = runtimeAnimatorController?.State(state)?.motion; return c != null && c.length > 0f ? c.length : 1f; }
        float Param(string name) => parameters.TryGetValue(name, out var v) ? v : 0f;

        bool Holds(AnimatorCondition c)
        {
            float v = Param(c.parameter);
            switch (c.mode)
            {
                case AnimatorConditionMode.If: return triggers.Contains(c.parameter) || v != 0f;
                case AnimatorConditionMode.IfNot: return v == 0f;
                case AnimatorConditionMode.Greater: return v > c.threshold;
                case AnimatorConditionMode.Less: return v < c.threshold;
                case AnimatorConditionMode.Equals: return v == c.threshold;
                default: return v != c.threshold;
            }
        }

        /// <summary>Brings the state up to the current game time: finishes transitions and takes those whose conditions hold.</summary>
        void Advance()
        {
            var ctrl = runtimeAnimatorController;
            if (ctrl == null || !isActiveAndEnabled) return;
            float now = Time.time;
            if (current == null && ctrl.states.Count > 0) { current = ctrl.states[0].name; entered = now; }
            for (int guard = 0; guard < 64; guard++)
            {
                if (next != null)
                {
                    if (now < transitionStart + transitionDuration) return;
                    current = next; next = null; entered = transitionStart;
                    continue;
                }
                AnimatorStateTransition take = null;
                float start = now;
                foreach (var t in ctrl.transitions)
                {
                    if (t.from != null && t.from != current || t.from == null && t.to == current) continue;
                    if (!t.conditions.TrueForAll(Holds)) continue;
                    if (t.hasExitTime)
                    {
                        float at = entered + t.exitTime * Length(current);
                        if (at > now) continue;
                        start = at;
                    }
                    take = t;
                    break;
                }
                if (take == null) return;
                foreach (var c in take.conditions) triggers.Remove(c.parameter);
                next = take.to; transitionStart = start; transitionDuration = take.duration;
            }
        }
    }

    /// <summary>The legacy Animation component: the start fills its clips; Play answers whether the clip exists.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();

        public bool Play() => clip != null;
        public bool Play(string animation) => clip != null && clip.name == animation || clips.Exists(c => c != null && c.name == animation);
        public void Stop() { }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
    }

    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        /// <summary>Hermite interpolation between the keys by their tangents; clamped before the first and after the last key.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
