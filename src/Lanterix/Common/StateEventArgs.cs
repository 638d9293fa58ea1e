/*
 * Immutable event payload carrying the new and the previous state, fixed by the constructor;
 * ScriptableStateController passes one on each state change.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class StateEventArgs<T> : System.EventArgs
    {
        private T _currentState = default(T);
        private T _previousState = default(T);

        public StateEventArgs(T currentState, T previousState)
        {
            _currentState = currentState;
            _previousState = previousState;
        }

        public T CurrentState
        {
            get
            {
                return _currentState;
            }
        }

        public T PreviousState
        {
            get
            {
                return _previousState;
            }
        }
    }
}
