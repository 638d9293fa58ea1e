// Stand-in for UnityEngine's coroutines and yield instructions, and the by-name message calls of scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield instruction that waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f; return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Operation }
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, finished;
        internal Wait wait;
        float until;
        int frame;
        Coroutine waitRoutine;
        AsyncOperation waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            EngineLoop.coroutines.Add(this);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            EngineLoop.coroutines.Remove(this);
        }

        /// <summary>True when the coroutine waits for the given phase and its wait is over.</summary>
        internal bool Ready(Wait phase)
        {
            if (done || !Object.Alive(owner)) return false;
            switch (wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount > frame;
                case Wait.Seconds: return phase == Wait.Frame && Time.frameCount > frame && Time.time >= until;
                // A routine waited on resumes its waiter only when it runs to its end; one that is stopped leaves it waiting.
                case Wait.Routine: return phase == Wait.Frame && waitRoutine.finished;
                case Wait.Operation: return phase == Wait.Frame && waitOperation.isDone;
                default: return phase == wait;
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { finished = true; Stop(); return; }
                    continue;
                }
                object y = top.Current;
                frame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: wait = Wait.Seconds; until = Time.time + w.seconds; return;
                    case WaitForFixedUpdate _: wait = Wait.Fixed; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case Coroutine c: wait = Wait.Routine; waitRoutine = c; return;
                    case AsyncOperation op: wait = Wait.Operation; waitOperation = op; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }
    }

    /// <summary>Calls script messages by name on private or public instance methods, as the engine does.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return cache[(type, name, args)] = m;
        }

        public static bool Has(object target, string name, object arg) => Find(target.GetType(), name, 0) != null || Find(target.GetType(), name, 1) != null;

        /// <summary>Calls a parameterless message; exceptions are logged, as the engine does.</summary>
        public static object Call(object target, string name) => Invoke(Find(target.GetType(), name, 0), target, null);
        public static object Call(object target, string name, object arg) => Invoke(Find(target.GetType(), name, 1), target, new[] { arg });

        /// <summary>Calls a method taking the value (or none) by name, as SendMessage and Invoke do.</summary>
        public static object Send(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                return Invoke(m, target, new[] { arg });
            m = Find(target.GetType(), name, 0);
            if (m == null) { Debug.LogError($"Trying to call {name} on {target}, which has no such method."); return null; }
            return Invoke(m, target, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); return null; }
        }
    }
}
