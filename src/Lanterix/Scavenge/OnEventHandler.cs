/*
 * Base for components that react to one event from an actor's event hub. The actor is the
 * serialized one if set; otherwise it is the nearest parent of type T1, or the global hub from
 * GlobalEventHubResolver when ListenToAllActors is set. Subscription happens in Awake, OnEnable or
 * Start, depending on the flags. Each incoming event must equal Event and pass the optional
 * Filter. OnEvent then runs at once or after Delay.
 */
using UnityEngine;
using System.Collections;

namespace RG.Lanterix.Scavenge
{
    /*
     * using mouse as example <mouse, mouse args>
     * 
     * T1 Type of Actor that is sender (a mouse)
     * T2 Type of EventArgs , EventHubArgument<T3> that contains T3, such as MouseArgs
     * T3 Enum type that is EventType
     */
    public abstract class OnEventHandler<T1, T2, T3> : MonoBehaviour, IOnEventHandler<T1, T2, T3>
    where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3> where T2 : IEventHubArgument<T3>
    {
        [SerializeField]
        protected T1 _actor;

        public bool SubsribeOnAwake;
        public bool SubscribeOnEnable;
        public bool ListenToAllActors;

        public EventFilters<T1, T2, T3> Filter { get; set; }

        public T3 Event;
        public FloatOptionalRange Delay;

        protected virtual void Awake()
        {
            if (SubsribeOnAwake == true)
                Subscribe();
        }

        protected virtual void OnEnable()
        {
            if (SubscribeOnEnable == true)
                Subscribe();
        }

        /// <summary>
        /// The delegate currently registered, kept so that a repeated Subscribe can remove it
        /// first.
        /// </summary>
        private System.Action<T1, T2> _filter;

        private void Subscribe()
        {
            // With SubscribeOnEnable set, both OnEnable and Start subscribe. Removing the previous
            // delegate first keeps the handler registered only once.
            if(_filter != null)
            {
                _actor.EventHub.Remove(_filter, Event);
                _filter = null;
            }

            // GetComponentInParent also checks this object itself.
            if (_actor == null)
            {
                if (ListenToAllActors == true)
                {
                    _actor = GlobalEventHubResolver.I.GetEventHub<T1>();
                }
                else
                {
                    _actor = GetComponentInParent<T1>();
                }

            }

            
            if (_actor == null)
            {
                string s = string.Empty;

                Debug.LogErrorFormat("OnEventHandler.Subscribe has a null actor. Handler: {0}, Event: {1}, Handler Type: {2}", s, Event.ToString(), ToString());
                return;
            }

            _filter = OnEventFilter;
            _actor.EventHub.Add(_filter, Event);
        }

        protected virtual void Start()
        {
            // Awake has already subscribed in this case.
            if (SubsribeOnAwake == true)
                return;

            Subscribe();
        }
        
        protected void OnEventFilter(T1 actor, T2 args)
        {
            // Needed because hubs such as the base EventHub deliver every event to every handler.
            if (EventsEqual(Event, args.Event) == true)
            {
                if (Filter != null)
                    if (Filter.IsMatch(actor, args) == false)
                        return;

                if (Delay.IsDelay() == true)
                    StartCoroutine(DelayedOnEvent(actor, args));
                else
                    OnEvent(actor, args);
            }
        }

        private IEnumerator DelayedOnEvent(T1 actor, T2 args)
        {
            yield return new WaitForSeconds((float)Delay);
            OnEvent(actor, args);
        }

        protected abstract void OnEvent(T1 actor, T2 eargs);

        /// <summary>
        /// Uses Equals; override this for event types that need a different comparison.
        /// </summary>
        protected virtual bool EventsEqual(T3 a, T3 b)
        {
            return a.Equals(b);
        }
        
        [ContextMenu("Test Event")]
        public void TestEvent()
        {
            // Passes default values, so T1 and T2 arrive as null when they are reference types.
            OnEvent(default(T1), default(T2));
        }

        public virtual void OnDestroy()
        {
            if (_actor != null && _actor.EventHub != null)
            {
                // Removes through the keyless overload, which in DictionaryEventHub takes the
                // handler off every key.
                _actor.EventHub.Remove(OnEventFilter);
            }
            _actor = null;
        }
    }
}
