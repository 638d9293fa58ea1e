/*
 * Abstract, empty manager that joins the singleton base, typed on InputManager, and IManager.
 */
using RG.Core.Base;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    public abstract class InputManager : RGMonoBehaviourSingleton<InputManager>, IManager
    {
    }
}
