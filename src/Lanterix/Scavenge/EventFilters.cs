/*
 * On Start, registers itself as the Filter of the event handler on the same object. Events for
 * which IsMatch returns false are dropped.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public abstract class EventFilters<T1, T2, T3> : MonoBehaviour where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3> where T2 : IEventHubArgument<T3>
    {
        public void Start()
        {
            IOnEventHandler<T1, T2, T3> onEventReceiver = GetComponent< IOnEventHandler<T1, T2, T3> >();

            onEventReceiver.Filter = this;
        }

        public abstract bool IsMatch(T1 sender, T2 args);
    }
}
