/*
 * Event hub that keeps a separate handler list for each event key, alongside a catch-all list.
 * Handlers added with a key run only for that key, and handlers added without one run for every
 * event. Each Invoke runs the catch-all list first, then the key's list. The key comes either from
 * the explicit argument or from the argument object's Event property. The optional comparer
 * decides which keys match.
 */
using System.Collections.Generic;
using System;

namespace RG.Lanterix.Scavenge
{
    /*
     * T1 - class is actor type. it's the sender of EventsArgs
     */
    public class DictionaryEventHub<T1, T2, TEvent> : EventHub<T1, T2, TEvent> where T2 : IEventHubArgument<TEvent>
    {
        private GenericEvent<T1, T2> _all;

        private Dictionary<TEvent, GenericEvent<T1, T2>> _hub;

        public DictionaryEventHub()
        {
            _hub = new Dictionary<TEvent, GenericEvent<T1, T2>>();
            _all = new GenericEvent<T1, T2>();
        }

        public DictionaryEventHub(IEqualityComparer<TEvent> comparer)
        {
            _hub = new Dictionary<TEvent, GenericEvent<T1, T2>>(comparer);
            _all = new GenericEvent<T1, T2>();
        }

        /// <summary>
        /// Returns the key's list. When create is true, it creates and stores an empty list for a
        /// missing key; with create false, an unknown key gives null.
        /// </summary>
        private GenericEvent<T1, T2> GetGenericEvent(TEvent e, bool create = true)
        {
            GenericEvent<T1, T2> g = null;

            if (_hub.TryGetValue(e, out g) == false && create == true)
            {
                g = new GenericEvent<T1, T2>();
                _hub.Add(e, g);
            }

            return g;
        }

        public override void Add(Action<T1, T2> handler, TEvent e)
        {
            GenericEvent<T1, T2> g = GetGenericEvent(e);
            g.Add(handler);
        }

        public override void Add(Action<T1, T2> handler)
        {
            _all.Add(handler);
        }

        public override void AddOneTime(Action<T1, T2> handler, TEvent e)
        {
            GenericEvent<T1, T2> g = GetGenericEvent(e);
            g.AddOneTime(handler);
        }

        public override void AddOneTime(Action<T1, T2> handler)
        {
            _all.AddOneTime(handler);
        }

        /// <summary>
        /// Removes the handler from the catch-all list as well as from the key's list, but returns
        /// only the result for the key. The lookup creates an empty list for an unknown key.
        /// </summary>
        public override bool Remove(Action<T1, T2> handler, TEvent e)
        {
            GenericEvent<T1, T2> g = GetGenericEvent(e);
            _all.Remove(handler);
            return g.Remove(handler);
        }

        // unsafe - it removes from ALL events
        public override bool Remove(Action<T1, T2> handler)
        {
            foreach (KeyValuePair<TEvent, GenericEvent<T1, T2>> kvp in _hub)
            {
                kvp.Value.Remove(handler);
            }

            return _all.Remove(handler);
        }

        public override void Invoke(T1 arg1, T2 arg2, TEvent e)
        {
            // Looked up without creating, so invoking a key that has no handlers leaves the
            // dictionary unchanged.
            GenericEvent<T1, T2> g = GetGenericEvent(e, create: false);
            _all.Invoke(arg1, arg2);

            if (g != null)
                g.Invoke(arg1, arg2);
        }

        public override void Invoke(T1 arg1, T2 arg2)
        {
            // Same as the keyed Invoke, with the key taken from arg2.Event.
            GenericEvent<T1, T2> g = GetGenericEvent(arg2.Event, create: false);
            _all.Invoke(arg1, arg2);

            if (g != null)
                g.Invoke(arg1, arg2);
        }

        public override void Clear()
        {
            _all.Clear();

            foreach(KeyValuePair<TEvent, GenericEvent<T1, T2>> kvp in _hub)
            {
                kvp.Value.Clear();
            }

            _hub.Clear();
        }
    }
}
