/*
 * Serializable on/off switch for an expedition threat; it starts enabled and can be changed at run
 * time through Enabled.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class ExpeditionThreatRuntimeData
    {
        [SerializeField, Tooltip("Is threat enabled?")] private bool _enabled = true;

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
    }

}
