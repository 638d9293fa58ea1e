/*
 * Runs the states listed in its BasicFSMData as a throttled finite state machine. On awake every
 * state gets this machine as its parent and is initialised, and on start the first runnable state
 * is entered. Each tick that passes the update interval either updates the current state or, when
 * that state is inactive or reports it can stop, switches to the first other state in array order
 * whose CanRun is true. Values and ActiveStateName expose the data's variables and the current
 * state's name to controllers.
 */
using RG.Core.Base;
using RG.Core.Data;
using RG.Core.Data.Abstractions;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{
    public class BasicFSM : RGMonoBehaviour, IDataOwner<BasicFSMData>
    {
        #region Fields   
        //references
        [UnityEngine.SerializeField]
        private BasicFSMData _data;

        #region FSMFields
        private float _nextUpdate;
        private IState _currentState;
        #endregion

        //inspector
        [UnityEngine.SerializeField]
        private float _updateFrequency = 1.0f;
        #endregion

        #region MonoBehaviourCallbacks
        protected override void CustomAwake()
        {
            base.CustomAwake();

            // Data and its States must be assigned before awake, and each entry must be a
            // BasicState; otherwise the as cast gives null and setting Parent throws.
            for (int i = 0; i < Data.States.Length; i++)
            {
                (Data.States[i] as BasicState).Parent = this;
                Data.States[i].Init();
            }
        }

        protected override void CustomStart()
        {
            base.CustomStart();

            // May enter no state if none can run yet; CustomUpdate keeps trying on each interval.
            PushNextState();
        }

        protected override void CustomUpdate()
        {
            // Throttle: with _updateFrequency 1.0 and a tick at time 3.2, the next work happens on
            // the first frame at or after 4.2. base.CustomUpdate also runs only on these ticks,
            // and the first frame always passes because _nextUpdate starts at 0.
            if (_nextUpdate <= UnityEngine.Time.time)
            {
                base.CustomUpdate();

                if (_currentState != null)
                {
                    // A state is updated only while it is active and refuses to stop. Otherwise a
                    // switch is attempted; if no other state can run, the current state is kept
                    // but not updated on that tick.
                    if (_currentState.Active && !_currentState.CanStop())
                    {
                        _currentState.Update();
                    }
                    else
                    {
                        PushNextState();
                    }
                }
                else
                {
                    PushNextState();
                }

                // Scheduled from the current time rather than the previous target, so a late frame
                // pushes every later tick back as well.
                _nextUpdate = UnityEngine.Time.time + _updateFrequency;
            }
        }
        #endregion

        #region Methods
        #region FSMMethods
        private void PushNextState()
        {
            var next = SelectNextState();

            if (next != null)
            {
                SwitchState(next);
            }
        }

        private void SwitchState(IState state)
        {
            // Only an active state is stopped, so a state that already went inactive is not
            // stopped a second time.
            if (_currentState != null && _currentState.Active)
            {
                _currentState.Stop();
            }

            _currentState = state;

            if (_currentState != null)
            {
                _currentState.Start();
            }
        }
        #endregion

        #region DataMethods
        private IState SelectNextState()
        {
            // A null Data or States array means no state can be chosen.
            var states = (Data == null) ? null : Data.States;

            if (states != null)
            {
                IState next = null;

                // Array order is the priority. For example, with states A, B and C where A is
                // current and only A and C can run, C is chosen.
                for (int i = 0; i < states.Length; i++)
                {
                    if (_currentState != states[i])
                    {
                        if (states[i].CanRun())
                        {
                            next = states[i];
                            break;
                        }
                    }
                }

                return next;
            }

            return null;
        }

        public void ResetData()
        {
            Data.ResetData();
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Get or set data owner
        /// </summary>
        public BasicFSMData Data
        {
            protected get
            { return _data; }
            set
            { _data = value; }
        }
        #region DataProperties
        protected IState CurrentState
        {
            get { return _currentState; }
        }

        /// <summary>
        /// Use for debugging FSMs. Might be better to use in controller to communicate with system's debug.
        /// </summary>
        public string ActiveStateName
        {
            // Null until a state has been entered.
            get { return (CurrentState == null) ? null : CurrentState.Name; }
        }

        public VariableDictionary Values
        {
            // Data must be assigned; no null check is made.
            get { return Data.Values; }
        }
        #endregion
        #endregion
    }
}
