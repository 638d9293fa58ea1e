/*
 * Abstract controller holding a serialized state machine of type T. The public setter casts any
 * IStateMachine to T and throws InvalidCastException for other types; only subclasses can read it.
 */
using RG.Core.Flow.Abstractions;
using RG.Core.Base;

namespace RG.Core.Flow.Specialisations
{

    public abstract class BaseController<T> : RGMonoBehaviour, IController where T : class, IStateMachine
    {

        [UnityEngine.SerializeField]
        private T _stateMachine;

        public IStateMachine StateMachine
        {
            protected get { return _stateMachine; }
            set { _stateMachine = (T)value; }
        }

    }
}
