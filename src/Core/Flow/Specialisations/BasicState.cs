/*
 * Serializable ScriptableObject base for a state run by BasicFSM. The machine sets Parent and
 * calls Init, then drives Start, Update and Stop, while CanRun and CanStop, overridden by
 * subclasses, decide when the state is entered and left. Active is changed only by Start and Stop,
 * and the machine reads it to decide whether to update or stop the state.
 */
using RG.Core.Base;
using RG.Core.Data;
using RG.Core.Data.Abstractions;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    [System.Serializable]
    public abstract class BasicState : RGScriptableObject, IState, IDataOwner<BasicStateData>
    {
        #region Fields
        //references
        [UnityEngine.SerializeField]
        private BasicStateData _data;        
        private BasicFSM _parent;

        private bool _active;

        //inspector
        [UnityEngine.SerializeField]
        private string _stateId = string.Empty;
        #endregion

        #region MonoBehaviourCallbacks
        public virtual void Init() { }
        public virtual void Start()
        {
            Active = true;
        }

        public virtual void Stop()
        {
            Active = false;
        }

        public virtual void Update() { }

        /// <summary>
        /// Returns false by default, so a state that does not override this is never chosen by
        /// BasicFSM.
        /// </summary>
        public virtual bool CanRun()
        {
            return false;
        }

        /// <summary>
        /// Returns true by default, so BasicFSM leaves the state on the next tick on which any
        /// other state can run.
        /// </summary>
        public virtual bool CanStop()
        {
            return true;
        }

        /// <summary>
        /// Unity calls Reset when the asset is created or reset in the editor, so the id defaults
        /// to the concrete class name.
        /// </summary>
        private void Reset()
        {
            _stateId = GetType().Name;
        }
        #endregion

        public void ResetData()
        {
            Data.ResetData();
        }

        #region Properties
        /// <summary>
        /// Is state active. Driven by states's FSM.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            protected set { _active = value; }
        }

        /// <summary>
        /// Unique name for state in FSM.
        /// </summary>
        public string Name
        {
            get { return _stateId; }
        }

        /// <summary>
        /// Get or set data owner.
        /// </summary>
        public BasicStateData Data
        {
            protected get
            { return _data; }
            set
            { _data = value; }
        }

        public BasicFSM Parent
        {
            protected get { return _parent; }
            set { _parent = value; }
        }
        #endregion
    }
}
