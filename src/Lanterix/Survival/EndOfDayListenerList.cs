/*
 * A layered, ordered callback registry. Systems register delegates under a layer name with an
 * integer order. NotifyEndOfDay runs every layer in the fixed _layersOrder sequence, with each
 * layer ascending by order, and NotifyDayStarted does the same for the day-started layers. The
 * per-layer lists are built lazily, in OnEnable or on the first registration. Because this is a
 * shared asset, everything registered through one reference is seen by every holder of the same
 * asset.
 */
using System;
using RG.Core;
using RG.Lanterix.Survival;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RG.Core.SaveSystem;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/End Of Day Listener List")]
    public class EndOfDayListenerList : ScriptableObject
    {
        public delegate void OnEndOfDay();

        public delegate void OnDayStarted();

        /// <summary>
        /// These strings are dictionary keys. CHANGE_FINISHED exists only in the day-started
        /// dictionary and the others only in the end-of-day one. Using a key from the wrong group,
        /// or any other string, throws KeyNotFoundException.
        /// </summary>
        public const string END_GAME_LAYER = "EndGame";
        public const string PRE_EVENTS_SYSTEM_LAYER = "PreEventSystems";
        public const string REPORT_EVENTS_LAYER = "ReportEvents";
        public const string UPDATE_LAYER = "Update";
        public const string SYSTEM_EVENTS_LAYER = "SystemEvents";
        public const string PREPARE_SYSTEM_LAYER = "PrepareSystem";
        public const string ACTION_EVENTS_LAYER = "ActionEvents";
        public const string GOAL_SYSTEM_LAYER = "Goals";
        public const string VISUALS_LAYER = "Visuals";
        public const string RESET_LAYER = "Reset";
        public const string CHANGE_FINISHED = "ChangeFinished";
        public SaveEvent SaveEvent;

        /// <summary>
        /// Run order of the end-of-day layers. Goals runs before PrepareSystem even though the
        /// constants are declared the other way round.
        /// </summary>
        private readonly List<string> _layersOrder = new List<string>()
        {
            END_GAME_LAYER,
            PRE_EVENTS_SYSTEM_LAYER,
            REPORT_EVENTS_LAYER,
            UPDATE_LAYER,
            SYSTEM_EVENTS_LAYER,
            GOAL_SYSTEM_LAYER,
            PREPARE_SYSTEM_LAYER,
            ACTION_EVENTS_LAYER,
            VISUALS_LAYER,
            RESET_LAYER,
        };

        private readonly List<string> _dayStartedLayersOrder = new List<string>()
        {
            CHANGE_FINISHED,
        };

        private Dictionary<string, List<EndOfDayListener>> _eodListeners =
            new Dictionary<string, List<EndOfDayListener>>();

        private Dictionary<string, List<DayStartedListener>> _dayStartedListeners =
            new Dictionary<string, List<DayStartedListener>>();


        /// <summary>
        /// Re-runs only the Visuals layer, in its sorted order, outside a full end-of-day pass. It
        /// throws if the layers were never created.
        /// </summary>
        public void UpdateVisualLayer()
        {
            List<EndOfDayListener> visualsListenerList = _eodListeners[VISUALS_LAYER];
            for (int i = 0; i < visualsListenerList.Count; i++)
            {
                visualsListenerList[i].Listener();
            }
        }

        private void OnEnable()
        {
            // The guard matters because Dictionary.Add throws on a duplicate key, and registration
            // can create the layers before OnEnable runs.
            if (_eodListeners.Count == 0)
            {
                CreateListenerLayers();
            }
        }

        private void CreateListenerLayers()
        {
            for (int i = 0; i < _layersOrder.Count; i++)
            {
                _eodListeners.Add(_layersOrder[i], new List<EndOfDayListener>());
            }

            for (int i = 0; i < _dayStartedLayersOrder.Count; i++)
            {
                _dayStartedListeners.Add(_dayStartedLayersOrder[i], new List<DayStartedListener>());
            }
        }

        /// <summary>
        /// All layers run synchronously on the first step, and the enumerator then ends. Callers
        /// that yield it therefore get every listener run before they continue.
        /// </summary>
        public IEnumerator NotifyEndOfDay()
        {
            for (int i = 0; i < _layersOrder.Count; i++)
            {
                List<EndOfDayListener> listeners = _eodListeners[_layersOrder[i]];
                for (int j = 0; j < listeners.Count; j++)
                {
                    listeners[j].Listener();
                }
            }

            yield break;
        }

        public void NotifyDayStarted()
        {
            for (int i = 0; i < _dayStartedLayersOrder.Count; i++)
            {
                List<DayStartedListener> listeners = _dayStartedListeners[_dayStartedLayersOrder[i]];
                for (int j = 0; j < listeners.Count; j++)
                {
                    listeners[j].Listener();
                }
            }
        }

        /// <summary>
        /// Lazily creates the layers and then rejects a clash on order unless forceOrder is set.
        /// The new listener is appended and the layer is re-sorted. List.Sort is not stable, so
        /// listeners forced in with equal orders may run in either relative order.
        /// </summary>
        public void RegisterOnEndOfDay(OnEndOfDay method, string layer, int order, UnityEngine.Object system,
            bool forceOrder = false)
        {
            if (_eodListeners.Count == 0)
            {
                CreateListenerLayers();
            }

            // Duplicates are judged by order alone. For example, if DayDisplayView already holds
            // Visuals order 1, any other method at order 1 is refused, while the same method at a
            // new order is accepted.
            if (!forceOrder && IsMethodAlreadyRegistered(method,layer,order))
            {
                return;
            }
            
            EndOfDayListener newListener = new EndOfDayListener()
            {
                Listener = method,
                Order = order,
                SystemName = system.ToString()
            };
                 
            _eodListeners[layer].Add(newListener);
            _eodListeners[layer].Sort();
        }

        private bool IsMethodAlreadyRegistered(OnEndOfDay method, string layer, int order)
        {
            for (int i = 0; i < _eodListeners[layer].Count; i++)
            {
                EndOfDayListener item = _eodListeners[layer][i];
                if (item.Order == order)
                {
                    Debug.LogErrorFormat("RegisterEndOfDay: There already is a method: {0} on layer {1} with order {2} but you're trying to register method {3} in the same order. This method will not be registered.",item.Listener,layer,order,method);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes every entry in the layer whose delegate equals the given one, at any order.
        /// Delegate equality compares target and method, so a freshly created delegate for the same
        /// instance method matches.
        /// </summary>
        public void UnregisterOnEndOfDay(OnEndOfDay method, string layer)
        {
            List<EndOfDayListener> listeners = _eodListeners[layer];
            listeners.RemoveAll(lis => lis.Listener.Equals(method));
        }

        /// <summary>
        /// Unlike end-of-day registration, this has no order-clash check, so equal orders are all
        /// kept.
        /// </summary>
        public void RegisterOnDayStarted(OnDayStarted method, string layer, int order)
        {
            if (_dayStartedListeners.Count == 0)
            {
                CreateListenerLayers();
            }

            DayStartedListener newListener = new DayStartedListener
            {
                Listener = method,
                Order = order
            };

            _dayStartedListeners[layer].Add(newListener);
            _dayStartedListeners[layer].Sort();
        }

        public void UnregisterOnDayStarted(OnDayStarted method, string layer)
        {
            List<DayStartedListener> listeners = _dayStartedListeners[layer];
            listeners.RemoveAll(lis => lis.Listener.Equals(method));
        }
    }

    /// <summary>
    /// Compares by Order only, so sorting puts lower orders first.
    /// </summary>
    public class EndOfDayListener : IComparable<EndOfDayListener>
    {
        public int Order;
        public EndOfDayListenerList.OnEndOfDay Listener;
        public string SystemName;
        public int CompareTo(EndOfDayListener other)
        {
            return Order.CompareTo(other.Order);
        }
    }

    class DayStartedListener : IComparable<DayStartedListener>
    {
        public int Order;
        public EndOfDayListenerList.OnDayStarted Listener;

        public int CompareTo(DayStartedListener other)
        {
            return Order.CompareTo(other.Order);
        }
    }
}
