/*
 * Serializable state machine wrapper bound to a BasicFSM. Start and Stop only toggle an Active
 * flag, while keyed values are read and written through the FSM's VariableDictionary and the
 * current state's name comes from the FSM. Machine must be assigned through AssignMachine before
 * values or the state name are used.
 */
using RG.Core.Data;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    [System.Serializable]
    public class BasicStateMachine : BaseStateMachine<BasicFSM>
    {
        #region Fields
        //private
        private IState _currentState;
        private bool _active;
        #endregion

        #region MonoBehaviourCallbacks
        public override void Start()
        {
            SetActive(true);
        }

        public override void Stop()
        {
            SetActive(false);
        }
        
        public override void Restart()
        {
            // Only sets Active again; it does not reset the FSM's states or values.
            Start();
        }

        public override void Update()
        {

        }

        public override bool SetValue<V>(string key, V val)
        {
            object obj = val;

            // Only string, int and float are stored; any other V returns false and nothing is
            // written. The value is boxed into obj so it can be cast to the exact parameter type.
            if (typeof(V) == typeof(string))
            {
                Values.SetString(key, (obj as string));
                return true;
            }

            if (typeof(V) == typeof(int))
            {
                Values.SetInt(key, (int)obj);
                return true;
            }

            if (typeof(V) == typeof(float))
            {
                Values.SetFloat(key, (float)obj);
                return true;
            }

            return false;
        }

        public override V GetValue<V>(string key)
        {
            object obj = null;

            if (typeof(V) == typeof(string))
            {
                obj = Values.GetString(key);
            }
            else if (typeof(V) == typeof(int))
            {
                obj = Values.GetInt(key);
            }
            else if (typeof(V) == typeof(float))
            {
                obj = Values.GetFloat(key);
            }

            // An unsupported V leaves obj null and returns default(V), for example 0 for a long or
            // null for a class, which cannot be told apart from a stored default.
            if (obj != null)
            {
                return (V)obj;
            }

            return default(V);
        }
        #endregion

        #region StateMachineCallbacks
        private void SetActive(bool active)
        {
            _active = active;
        }
        #endregion        

        #region Properties
        private IState CurrentState
        {
            get { return _currentState; }
        }

        public override bool Active
        {
            get { return _active; }
        }

        public override string CurrentStateName
        {
            get
            {
                return Machine.ActiveStateName;
            }
        }

        public VariableDictionary Values
        {
            get { return Machine.Values; }
        }
        #endregion
    }
}
