using UnityEngine;
using RG.Core.Data;
using RG.Core.Flow.Abstractions;

// Controller operates on State Machine of given type

// State Machine has access to Data Layer but it must be assigned through Controller

namespace RG.Core.Flow.Specialisations
{

    [RequireComponent(typeof(BasicFSM))]
    public class BasicFSMController : BaseController<BasicStateMachine>
    {
        private void Reset()
        {
            //this should be done in custom editor script before save
            StateMachine = new BasicStateMachine();
            StateMachine.AssignMachine(gameObject.transform.GetComponent<BasicFSM>());
        }
    }
}
