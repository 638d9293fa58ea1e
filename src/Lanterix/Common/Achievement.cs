/*
 * Defines an achievement as a saveable asset that holds one achieved flag along with its localized
 * title, description, icon and per-platform IDs. When the asset is enabled it registers itself
 * with its SaveEvent, and it unregisters when destroyed. The save system reads the flag through
 * Serialize as a JSON-wrapped bool and restores it through Deserialize. AchievementManager and
 * AchievementsSystem change the flag through SetAsAchieved, and Steam calls identify the
 * achievement by SteamId.
 */
using System;
using I2.Loc;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Common
{
    [CreateAssetMenu(fileName = "New Achievement", menuName = "60 Lanterix!/Goal Editor/New Achievement")]
    public class Achievement : RGScriptableObject, ISaveable
    {
        /// <summary>
        /// Event this asset joins as a listener. If it is left unset, Register only logs a message
        /// and the flag is never saved.
        /// </summary>
        [SerializeField]
        private SaveEvent _saveEvent = null;

        /// <summary>
        /// Key that AchievementsSystem passes to the Steamworks achievement calls through SteamId.
        /// </summary>
        [SerializeField]
        private string _steamID = null;
        [SerializeField]
        private int _playstationID = 0;
        [SerializeField]
        private int _xboxID = 0;

        public LocalizedString title;
        public LocalizedString description;
        public Sprite icon;

        /// <summary>
        /// The only state that Serialize and Deserialize persist and that ResetData clears.
        /// </summary>
        [SerializeField]
        private bool _isAchieved = false;

        private const string ACHIEVEMENT_PREFIX = "achievement";

        public bool IsAchieved
        {
            get
            {
                return _isAchieved;
            }
        }

        /// <summary>
        /// Repeated calls have no further effect once the flag is set.
        /// </summary>
        public void SetAsAchieved()
        {
            if (!_isAchieved)
            {
                _isAchieved = true;
            }
        }

        public void SetAsNotAchieved()
        {
            if (_isAchieved)
            {
                _isAchieved = false;
            }
        }

        public string SteamId
        {
            get
            {
                return _steamID;
            }
        }

        public SaveEvent SaveEvent
        {
            get
            {
                return _saveEvent;
            }

            set
            {
                _saveEvent = value;
            }
        }

        private void OnDestroy()
        {
            Unregister();
        }

        private void OnEnable()
        {
            Register();
        }

        /// <summary>
        /// The bool is wrapped because JsonUtility serializes an object's fields rather than a bare
        /// primitive.
        /// </summary>
        public string Serialize()
        {
            BoolWrapper wrapper = new BoolWrapper();
            wrapper.Value = _isAchieved;

            return JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// Expects JSON in the shape that Serialize produces and overwrites the current flag with
        /// it.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            BoolWrapper wrapper = JsonUtility.FromJson<BoolWrapper>(jsonData);
            _isAchieved = wrapper.Value;
        }

        /// <summary>
        /// Runs from OnEnable, so the listener is registered before any save or load event fires
        /// through the SaveEvent.
        /// </summary>
        public void Register()
        {
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
            else
            {
                Debug.Log($"Achievement {name} has not set Save Event");
            }
            
        }

        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        /// <summary>
        /// Returns the base class Guid, whose prefix comes from the GuidPrefix override below.
        /// </summary>
        public string ID
        {
            get
            {
                return Guid;
            }
        }

        public void ResetData()
        {
            _isAchieved = false;
        }

        public override string GuidPrefix
        {
            get { return ACHIEVEMENT_PREFIX; }
        }
    }
}
