/*
 * Serializable abstract base for a state machine bound to a MonoBehaviour of type T. Subclasses
 * supply the lifecycle, keyed value access and status, and the base stores the bound behaviour in
 * a serialized field set through AssignMachine.
 */
using RG.Core.Base;

namespace RG.Core.Flow.Abstractions
{

    [System.Serializable]
    public abstract class BaseStateMachine<T> : IStateMachine where T : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private T _machine;

        public abstract void Start();
        public abstract void Stop();
        public abstract void Restart();
        public abstract void Update();
        public abstract V GetValue<V>(string key);
        public abstract bool SetValue<V>(string key, V val);
        public abstract bool Active { get; }
        public abstract string CurrentStateName { get; }

        public void AssignMachine(UnityEngine.MonoBehaviour machine)
        {
            // The as cast leaves Machine null, with no error, when the behaviour passed in is not
            // a T.
            Machine = machine as T;
        }

        protected T Machine
        {
            get { return _machine; }
            set { _machine = value; }
        }
    }
}
