using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    
    /// <summary>
    /// Contract for handlers with a settable event filter. T1 must be a MonoBehaviour that also
    /// provides an event hub.
    /// </summary>
    public interface IOnEventHandler<T1, T2, T3>
        where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3>
        where T2 : IEventHubArgument<T3>
    {
        EventFilters<T1, T2, T3> Filter { get; set; }
    }
    
}
