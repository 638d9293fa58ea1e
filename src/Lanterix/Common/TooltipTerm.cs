/*
 * Saveable asset holding a localized term that can change at runtime, used as the optional extra
 * line in tooltips. On enable it registers with its SaveEvent, through which Serialize and
 * Deserialize persist _term as JSON inside a LocalizedStringWrapper. ResetData puts the initial
 * term back, and ID exposes the inherited Guid.
 */
using UnityEngine;
using I2.Loc;
using RG.Core.SaveSystem;
using RG.Core.Base;

namespace RG.Lanterix.Common
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "60 Lanterix!/Tooltips/New Tooltip Term", fileName = "New Tooltip Term")]
    public class TooltipTerm : RGScriptableObject, ISaveable
    {
        [HideInInspector]
        [SerializeField]
        private string _id = null;

        [Tooltip("Event to which data will be save and load")]
        [SerializeField]
        private SaveEvent _saveEvent = null;

        /// <summary>
        /// ResetData restores _term from this value.
        /// </summary>
        [SerializeField]
        [Tooltip("The term that will be used by the tooltip")]
        private LocalizedString _initialTerm;

        [SerializeField]
        [Tooltip("The term that will be used by the tooltip")]
        private LocalizedString _term;

        private const string TOOLTIP_TERM_PREFIX = "tooltipTerm";

        public LocalizedString Term
        {
            get { return _term; }
            set { _term = value; }
        }

        public SaveEvent SaveEvent
        {
            get { return _saveEvent; }
            set { _saveEvent = value; }
        }

        /// <summary>
        /// Unregistering here stops the save event from keeping a listener for a destroyed asset.
        /// </summary>
        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// OnEnable runs when the asset is loaded, so registration happens without any call from
        /// other code.
        /// </summary>
        private void OnEnable()
        {
            Register();
        }

        public string Serialize()
        {
            // JsonUtility works on whole objects, so the term is wrapped before conversion.
            LocalizedStringWrapper jsonString = new LocalizedStringWrapper
            {
                Term = _term,
            };
            return JsonUtility.ToJson(jsonString);
        }

        public void Deserialize(string jsonData)
        {
            LocalizedStringWrapper wrapper = JsonUtility.FromJson<LocalizedStringWrapper>(jsonData);
            // The deserialized term replaces the current one through the Term setter.
            Term = wrapper.Term;
        }

        public void Register()
        {
            // Unity's bool conversion also treats a destroyed save event as missing.
            if(_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
            else
            {
                Debug.Log($"Tooltip term {name} has not set Save Event");
            }
        }

        public void Unregister()
        {
            if(_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID => Guid;

        public void ResetData()
        {
            // An unset or empty initial term resets _term to an empty string, which goes through
            // an implicit conversion from string to LocalizedString.
            if(_initialTerm == null || _initialTerm.IsNullOrEmpty())
            {
                _term = string.Empty;
            }
            else
            {
                _term = _initialTerm;
            }
        }

        public override string GuidPrefix => TOOLTIP_TERM_PREFIX;
    }
}
