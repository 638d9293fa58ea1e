/*
 * Scene-wide singleton registry that maps a hub type to one MonoBehaviour, so handlers can find a
 * global hub by its type instead of through their parents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
public class GlobalEventHubResolver : MonoBehaviour
{
    public static GlobalEventHubResolver I { get; protected set; }

    private Dictionary<Type, MonoBehaviour> _dictionary = new Dictionary<Type, MonoBehaviour>();

    protected void Awake()
    {
        if (I != null)
        {
            Debug.LogError("More than one instance of GlobalActorEventsHub in the scene");
        }
        else
        {
            I = this;
        }
    }

    public void RegisterEventHub<T>(T hub) where T : MonoBehaviour
    {
        // Keyed by the generic argument, not the object's runtime type, so GetEventHub must be
        // called with the same T that was used to register.
        Type type = typeof(T);

        if (_dictionary.ContainsKey(type))
        {
            _dictionary[type] = hub;
        }
        else
        {
            _dictionary.Add(type, hub);
        }
    }

    public T GetEventHub<T>() where T : MonoBehaviour
    {
        MonoBehaviour eventsHub = null;
        Type type = typeof(T);

        // A missing type logs an error, and the method then returns null.
        if (_dictionary.TryGetValue(type, out eventsHub) == false)
        {
            Debug.LogErrorFormat("GlobalEventHubResolver.GetEventHub there is no GlobalHub for {0}", type.Name);
        }

        return eventsHub as T;
    }

    private void OnDestroy()
    {
        if (I == this)
        {
            I = null;
        }
    }
}
}
