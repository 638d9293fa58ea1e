/*
 * Holds the serialized inputs for the expedition tooltip: the expedition and suit data assets, the
 * localized level names for each, the status words, and an optional extra term for each system.
 * ExpeditionTooltipContentHandler reads them through the read-only properties and uses the suit
 * fields only when it is set to show suit information. IsValid checks the name lists at run time,
 * and OnValidate compares their lengths with the maximum levels in the editor.
 */
using I2.Loc;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class ExpeditionTooltipContent : TooltipContent
    {
        [Tooltip("Reference to expedition data scriptable object.")]
        [SerializeField]
        private ExpeditionData _expeditionData = default;
        /// <summary>
        /// Indexed by expedition level minus one; OnValidate expects one entry per level.
        /// </summary>
        [Tooltip("List of names depending on Expedition system level.")]
        [SerializeField]
        private List<LocalizedString> _expeditionNamesWithLevel = default;
        [Tooltip("Term containing phrase - Status.")]
        [SerializeField]
        private LocalizedString _statusName = default;
        [Tooltip("Term containing phrase - Unavailable.")]
        [SerializeField]
        private LocalizedString _unavailableStatus = default;
        [Tooltip("Term containing phrase - Damaged.")]
        [SerializeField]
        private LocalizedString _damagedStatus = default;
        [Tooltip("Term containing phrase - Busy.")]
        [SerializeField]
        private LocalizedString _busyStatus = default;
        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalTooltipContent = default;
        [Tooltip("Reference to suit data scriptable object.")]
        [SerializeField]
        private SuitData _suitData;
        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalSuitTooltipTerm;
        /// <summary>
        /// Indexed by suit level minus one, like the expedition names.
        /// </summary>
        [Tooltip("List of names depending on Suit system level.")]
        [SerializeField]
        private List<LocalizedString> _suitLevelName;

        public SuitData SuitData => _suitData;
        public TooltipTerm SuitTooltipTerm => _additionalSuitTooltipTerm;
        public List<LocalizedString> SuitLevelName => _suitLevelName;
        public ExpeditionData Data => _expeditionData;
        public List<LocalizedString> ExpeditionNamesWithLevel => _expeditionNamesWithLevel;
        public LocalizedString Status => _statusName;
        public LocalizedString Damaged => _damagedStatus;
        public LocalizedString Unavailable => _unavailableStatus;
        public LocalizedString Busy => _busyStatus;
        public TooltipTerm ExpeditionTooltipTerm => _additionalTooltipContent;

        /// <summary>
        /// Fails when either name list is missing or any entry converts to a null or empty string.
        /// Empty lists pass, and the status words are not checked.
        /// </summary>
        public override bool IsValid()
        {
            if (_expeditionNamesWithLevel == null)
                return false;

            for (var i = 0; i < _expeditionNamesWithLevel.Count; i++)
            {
                if ((string)_expeditionNamesWithLevel[i] == null || _expeditionNamesWithLevel[i].IsNullOrEmpty())
                    return false;
            }

            if (_suitLevelName == null)
                return false;

            for (var i = 0; i < _suitLevelName.Count; i++)
            {
                if ((string)_suitLevelName[i] == null || _suitLevelName[i].IsNullOrEmpty())
                    return false;
            }

            return true;
        }
        
        /// <summary>
        /// Warns separately for the expedition and suit lists, so a mismatch in both logs two
        /// warnings. For example, a suit MaxLevel of 3 with two suit names and a matching
        /// expedition list logs only the suit warning.
        /// </summary>
        private void OnValidate()
        {
            if (_expeditionData.StaticData.MaxLevel != _expeditionNamesWithLevel.Count)
                Debug.LogWarning("Inappropriate number of set term names for expedition. " + name);

            if (_suitData.StaticData.MaxLevel != _suitLevelName.Count)
                Debug.LogWarning("Inappropriate number of set term names for suit. " + name);
        }
    }
}
