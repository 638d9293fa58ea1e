/*
 * A shared asset that keeps a list of parameterless callbacks. Components add and remove them, and
 * NotifyOnLampsUpdate or UpdateLampsOnEndOfDay calls each one in the order it was registered.
 * Every object that references the same asset shares this one list.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/New Computer Lamps Listener List", fileName = "Computer Lamps Listener List")]
    public class ComputerLampsListenerList : RG.Core.Base.RGScriptableObject
    {
        private List<OnLampsUpdate> _lampsUpdates = new List<OnLampsUpdate>();

        public delegate void OnLampsUpdate();

        public void RegisterOnLampsUpdate(OnLampsUpdate method)
        {
            if (_lampsUpdates == null)
            {
                _lampsUpdates = new List<OnLampsUpdate>();
            }
            
            // Duplicates are kept, so a method registered twice runs twice per notification, and
            // one Remove call drops only one copy.
            _lampsUpdates.Add(method);
        }

        public void UnregisterOnLampsUpdate(OnLampsUpdate method)
        {
            if (_lampsUpdates == null)
            {
                _lampsUpdates = new List<OnLampsUpdate>();
            }

            _lampsUpdates.Remove(method);
        }

        public void NotifyOnLampsUpdate()
        {
            for (int i = 0; i < _lampsUpdates.Count; i++)
            {
                _lampsUpdates[i]();
            }
        }

        public void UpdateLampsOnEndOfDay()
        {
            NotifyOnLampsUpdate();
        }
    }
}
