/*
 * Keeps a list of parameterless callbacks and calls them in registration order whenever rationing
 * changes. End-of-day updates use the same broadcast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    
    [CreateAssetMenu (menuName = "60 Lanterix!/Rationing Listener List")]
    public class RationingListenerList : ScriptableObject
    {
        public delegate void OnRationingChanged();
        /// <summary>
        /// A delegate registered twice is called twice, and Unregister removes only its first
        /// occurrence.
        /// </summary>
        [SerializeField] private List<OnRationingChanged> listeners = new List<OnRationingChanged>();

        public void RationingChanged()
        {
            for( int i = 0; i < listeners.Count; i++ )
            {
                listeners[i].Invoke();
            }
        }

        public void Register( OnRationingChanged method )
        {
            listeners.Add( method );
        }

        public void Unregister( OnRationingChanged method )
        {
            listeners.Remove( method );
        }
        
        public void UpdateRationingOnEndOfDay()
        {
            RationingChanged();
        }
    }
}
