using System;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// One place in the scene that shows at most one visual at a time, with the sound played and
    /// the tooltip shown for it. The visual shown is saved through the save event.
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Visuals/Visuals Data", fileName = "New Visuals Data")]
    public class VisualsData : RGScriptableObject, ISaveable
    {
        private const string VISUALS_DATA_PREFIX = "visualsData";

        [SerializeField]
        private SaveEvent _saveEvent;

        [SerializeField]
        private VisualsStaticData _staticData = new VisualsStaticData();

        [SerializeField]
        private VisualsRuntimeData _runtimeData = new VisualsRuntimeData();

        public VisualsStaticData StaticData => _staticData;

        public VisualsRuntimeData RuntimeData => _runtimeData;

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        #region ISaveable

        /// <summary>
        /// The visual is saved by its Guid, an empty string when nothing is shown.
        /// </summary>
        public string Serialize()
        {
            StringWrapper wrapper = new StringWrapper
            {
                Value = _runtimeData.VisualToDisplay != null ? _runtimeData.VisualToDisplay.Guid : string.Empty
            };
            return JsonUtility.ToJson(wrapper);
        }

        public void Deserialize(string jsonData)
        {
            StringWrapper wrapper = JsonUtility.FromJson<StringWrapper>(jsonData);
            _runtimeData.VisualToDisplay = string.IsNullOrEmpty(wrapper.Value)
                ? null
                : (VisualId)_saveEvent.GetReferenceObjectByID(wrapper.Value);
        }

        public void Register()
        {
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
        }

        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID => Guid;

        /// <summary>
        /// A new game shows nothing here until an event shows a visual.
        /// </summary>
        public void ResetData()
        {
            _runtimeData = new VisualsRuntimeData();
        }

        #endregion

        public override string GuidPrefix => VISUALS_DATA_PREFIX;
    }

    /// <summary>
    /// Designer-set parts of a visuals slot. The nodes change the sound slot's event and the
    /// tooltip's term, which save themselves.
    /// </summary>
    [Serializable]
    public class VisualsStaticData
    {
        [SerializeField]
        private SoundSlot _soundSlot;

        [SerializeField]
        private TooltipTerm _tooltipTerm;

        public SoundSlot SoundSlot => _soundSlot;

        public TooltipTerm TooltipTerm => _tooltipTerm;
    }

    /// <summary>
    /// The visual the slot shows; null shows nothing.
    /// </summary>
    [Serializable]
    public class VisualsRuntimeData
    {
        [SerializeField]
        private VisualId _visualToDisplay;

        public VisualId VisualToDisplay
        {
            get => _visualToDisplay;
            set => _visualToDisplay = value;
        }
    }
}
