using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Scene singleton that shows, for each visuals slot, the scene object of the visual the slot's
    /// data holds. The nodes change the data; the scene follows on UpdateAllVisuals, which also runs
    /// on the end of day's Visuals layer where the scene has an end of day.
    /// </summary>
    public class VisualsManager : MonoBehaviour
    {
        /// <summary>
        /// The scene object shown for one visual.
        /// </summary>
        [Serializable]
        public class VisualObject
        {
            public VisualId VisualId;
            public GameObject GameObject;
        }

        /// <summary>
        /// A visuals data and the scene objects of the visuals it can show.
        /// </summary>
        [Serializable]
        public class VisualsSlot
        {
            public VisualsData VisualsData;
            public List<VisualObject> Visuals = new List<VisualObject>();
        }

        /// <summary>
        /// Order 7 on Visuals, after the views that use 0 to 6.
        /// </summary>
        private const int VISUALS_LISTENER_LIST_PRIORITY = 7;

        [SerializeField]
        private List<VisualsSlot> _slots = new List<VisualsSlot>();

        [SerializeField]
        [Tooltip("End of day listener list; left empty in scenes without an end of day.")]
        private EndOfDayListenerList _endOfDayListenerList;

        /// <summary>
        /// What each slot showed when the manager woke, in slot order; ResetAllVisuals goes back to
        /// it.
        /// </summary>
        private List<VisualId> _initialVisuals = new List<VisualId>();

        public static VisualsManager Instance { get; private set; }

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Debug.LogWarning("There was a second try to initiate VisualsManager");
                return;
            }

            Instance = this;

            _initialVisuals.Clear();
            for (int i = 0; i < _slots.Count; i++)
            {
                _initialVisuals.Add(_slots[i].VisualsData.RuntimeData.VisualToDisplay);
            }

            if (_endOfDayListenerList != null)
            {
                _endOfDayListenerList.RegisterOnEndOfDay(UpdateAllVisuals, EndOfDayListenerList.VISUALS_LAYER, VISUALS_LISTENER_LIST_PRIORITY, this);
            }
        }

        private void Start()
        {
            UpdateAllVisuals();
        }

        private void OnDestroy()
        {
            if (Instance != this)
            {
                return;
            }

            if (_endOfDayListenerList != null)
            {
                _endOfDayListenerList.UnregisterOnEndOfDay(UpdateAllVisuals, EndOfDayListenerList.VISUALS_LAYER);
            }

            Instance = null;
        }

        /// <summary>
        /// Clears every slot's visual; the scene follows on the next update.
        /// </summary>
        public void HideAllVisuals()
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].VisualsData.RuntimeData.VisualToDisplay = null;
            }
        }

        /// <summary>
        /// Puts back in every slot the visual it showed when the manager woke.
        /// </summary>
        public void ResetAllVisuals()
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].VisualsData.RuntimeData.VisualToDisplay = _initialVisuals[i];
            }
        }

        /// <summary>
        /// Activates the object of each slot's visual and deactivates the others.
        /// </summary>
        public void UpdateAllVisuals()
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                VisualId shown = _slots[i].VisualsData.RuntimeData.VisualToDisplay;
                for (int j = 0; j < _slots[i].Visuals.Count; j++)
                {
                    VisualObject visual = _slots[i].Visuals[j];
                    if (visual.GameObject != null)
                    {
                        visual.GameObject.SetActive(shown != null && visual.VisualId == shown);
                    }
                }
            }
        }
    }
}
