/*
 * Base for ScriptableObject state holders: assigning CurrentState records the old value and calls
 * SwitchState, which raises OnStateChange with both values.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    public abstract class ScriptableStateController<T> : ScriptableObject
    {
        /// <summary>
        /// Not serialized, so the state is not saved into the asset and starts at default(T).
        /// </summary>
        [System.NonSerialized]
        private T _currentState = default(T);
        [System.NonSerialized]
        private T _previousState = default(T);

        public T CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                // Assigning the same value also runs this, which makes previous equal current and
                // still raises the event.
                _previousState = _currentState;
                _currentState = value;
                SwitchState(_currentState, _previousState);
            }
        }

        #region Events

        public event System.EventHandler OnStateChange;

        #endregion Events

        /// <summary>
        /// Overrides must call this base version for OnStateChange to fire.
        /// </summary>
        protected virtual void SwitchState(T currentState, T previousState)
        {
            if (OnStateChange != null)
            {
                OnStateChange(this, new StateEventArgs<T>(_currentState, _previousState));
            }
        }
    }
}
