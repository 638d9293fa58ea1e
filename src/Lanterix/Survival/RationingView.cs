/*
 * Window for rationing items to one character, chosen by its index into CharactersInGame. Showing
 * it refreshes the item counts, makes every ration toggle re-read its state through this view's
 * query methods, and fills in the character's name, icon and need statuses. The toggles call back
 * into RationItem and RationToAll. These pass the request to RationingManager and then re-show all
 * toggles. The view also refreshes counts whenever the rationing listener list fires, and unchecks
 * every toggle at end of day.
 */
using I2.Loc;
using RG.Lanterix.Common;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class RationingView : WindowView
    {
        [Header("Data")]
        [Space]

        [SerializeField]
        private CharacterList _characterList;

        [SerializeField]
        private RationingData _rationingData;

        [SerializeField]
        private EndOfDayListenerList _endOfDayListenerList;

        [SerializeField]
        private RationingListenerList _rationingListenerList;

        /// <summary>
        /// Index into CharactersInGame. Every per-character query in this view uses it, so it has
        /// to be in range for that list.
        /// </summary>
        [SerializeField]
        private int _characterIndex;

        /// <summary>
        /// Looked up on each access instead of being cached.
        /// </summary>
        private Character Character
        {
            get { return _characterList.CharactersInGame[_characterIndex]; }
        }

        [Header("Rationing")]
        [Space]

        [SerializeField]
        private RationingManager _rationingManager;

        [SerializeField]
        private List<RationingViewRationToggleController> _rationToggles;

        [SerializeField]
        private SItemValueLabel[] _itemValueLabels;

        [Header("Character Info")]
        [Space]

        [SerializeField]
        private TextMeshProUGUI _characterNameField;

        [SerializeField]
        private SRationNeedEntry[] _needEntries;

        [SerializeField]
        private LocalizedString _needStatusDefaultText;
        
        [SerializeField]
        private Color _positiveStatusColor;
        [SerializeField]
        private Color _neutralStatusColor;
        [SerializeField]
        private Color _negativeStatusColor;
        [SerializeField]
        private Color _warningStatusColor;

        [SerializeField]
        private Image _characterIconField;

        public override void OnShow()
        {
            RefreshRationItemCounts();
            ShowToggles();
            SetCharacterInfo();
        }

        private void ShowToggles()
        {
            for (int i = 0; i < _rationToggles.Count; i++)
            {
                _rationToggles[i].OnShow();
            }
        }

        public void RefreshRationItemCounts()
        {
            for (int i = 0; i < _itemValueLabels.Length; i++)
            {
                // Remedium items show the amount left after planned consumption. For example, 5 in
                // stock with 2 planned shows 3; a whole float formats without decimals.
                if (_itemValueLabels[i].Item is ConsumableRemedium)
                {
                    ConsumableRemedium remedium = (ConsumableRemedium)_itemValueLabels[i].Item;
                    float newValue = remedium.RuntimeData.Amount - remedium.RuntimeData.PlannedConsumption;
                    _itemValueLabels[i].ValueLabel.text = string.Format("{0}", newValue);
                    continue;
                }

                // Other items show only 1 or 0, depending on whether they can still be rationed.
                int itemCount = _rationingManager.IsItemAvailableForRationing(_itemValueLabels[i].Item) ? 1 : 0;
                
                _itemValueLabels[i].ValueLabel.text = string.Format("{0}", itemCount);
            }
        }

        private static int RESET_LISTENER_LIST_PRIORITY = 30;

        public void Start()
        {
            // Registered under the name "Reset", which is the key OnDestroy uses to remove it.
            // Both registrations made here are undone there.
            _endOfDayListenerList.RegisterOnEndOfDay(ResetToggles, "Reset", RESET_LISTENER_LIST_PRIORITY, this, true);
            _rationingListenerList.Register(RefreshRationItemCounts);
        }

        public void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(ResetToggles, "Reset");
            _rationingListenerList.Unregister(RefreshRationItemCounts);
        }

        public bool CanBeRationedToCharacter(IItem item)
        {
            return _rationingManager.CanItemBeRationedToCharacter(item, _characterIndex);
        }

        public bool CanBeRationedToAll(IItem item)
        {
            return _rationingManager.IsThereEnoughRations(item);
        }

        /// <summary>
        /// True when every eligible character has the item. This includes the case where no
        /// character is eligible, since 0 - 0 = 0.
        /// </summary>
        public bool WasRationedToAll(IItem item)
        {
            int eligibeCount = _rationingManager.GetEligibleCharacterCountForRation(item);
            int rationedCount = _rationingManager.GetEligibleCharacterRationedCount(item);
            return (eligibeCount - rationedCount) == 0;
        }

        /// <summary>
        /// An item that can no longer be rationed still counts for a character who already has it
        /// rationed, so that character's toggle stays usable.
        /// </summary>
        public bool CanRationItem(IItem item)
        {
            return (_rationingManager.IsItemAvailableForRationing(item)
                || _rationingData.IsItemRationedForCharacter(_characterIndex, item.BaseStaticData.ItemId));
        }

        private void ResetToggles()
        {
            for (int i = 0; i < _rationToggles.Count; i++)
            {
                // Unchecks without raising the change event, so the reset does not call back into
                // RationItem or RationToAll.
                _rationToggles[i].SetToggleWithoutInvokingValueChange(false);
            }
        }

        public void RationItem(IItem rationingItem)
        {
            _rationingManager.CharacterRationed(_characterIndex, rationingItem);
            ShowToggles();
        }

        
        /// <summary>
        /// Works as a crew-wide switch. If all eligible characters already have the item, it is
        /// removed from all of them. Otherwise it is given to all only while the item is available;
        /// if not, nothing changes. In every case the toggles are re-shown.
        /// </summary>
        public void RationToAll(IItem rationingItem)
        {
            if (_rationingManager.AreAllEligibleCharactersRationed(rationingItem))
            {
                _rationingManager.UnrationAllCharacters(rationingItem);
            }
            else if (_rationingManager.IsItemAvailableForRationing(rationingItem))
            {
                _rationingManager.RationAllCharacters(rationingItem);
            }

            ShowToggles();
        }

        
        
        
        /// <summary>
        /// An unknown need logs a warning and reports 0 instead of failing.
        /// </summary>
        public float GetNeedValueForCharacter(CharacterNeed need)
        {
            CharacterNeedParameters characterNeedParameters = Character.RuntimeData.GetNeedById(need.Id);
            if (characterNeedParameters != null)
                return characterNeedParameters.Value;
            
            Debug.LogWarningFormat("Need {0} not defined for character {1}!", need.Id, Character.ID);
            return 0;
        }

        public bool IsItemRationedForThisCharacter(IItem item)
        {
            return _rationingData.IsItemRationedForCharacter(_characterIndex, item.BaseStaticData.ItemId);
        }

        private void SetCharacterInfo()
        {
            _characterNameField.text = Character.StaticData.FullName;
            _characterIconField.sprite = Character.StaticData.Icons.JournalIcon;

            if (_needEntries != null)
            {
                for (int i = 0; i < _needEntries.Length; i++)
                {
                    // Labels are cleared first, so rows for needs this character lacks stay blank.
                    _needEntries[i].NeedNameLabel.text = string.Empty;
                    _needEntries[i].NeedStatusLabel.text = string.Empty;
                    
                    CharacterNeedParameters characterNeedParameters =
                        Character.RuntimeData.GetNeedById(_needEntries[i].Need.Id);
                    if (characterNeedParameters != null)
                    {
                        // Defaults used when the need has no current status: the localized default
                        // text in the neutral colour.
                        string statusString = _needStatusDefaultText;
                        Color statusColor = _neutralStatusColor;
                        
                        _needEntries[i].NeedNameLabel.text = _needEntries[i].Need.Name;

                        CharacterStatus status = characterNeedParameters.GetCurrentCharacterStatusForNeedStatus();
                        if (status != null)
                        {
                            statusString = status.Name;

                            // A status flagged both positive and negative gets the warning colour.
                            // One flagged neither keeps the neutral colour.
                            if (status.IsPositive && status.IsNegative)
                            {
                                statusColor = _warningStatusColor;
                            }
                            else if (status.IsPositive)
                            {
                                statusColor = _positiveStatusColor;
                            }
                            else if (status.IsNegative)
                            {
                                statusColor = _negativeStatusColor;
                            }
                        }

                        _needEntries[i].NeedStatusLabel.text = statusString;
                        _needEntries[i].NeedStatusLabel.color = statusColor;
                    }
                }
            }
        }

        /// <summary>
        /// Inspector row linking a need to its name and status labels.
        /// </summary>
        [Serializable]
        private struct SRationNeedEntry
        {
            [SerializeField]
            private CharacterNeed _need;

            [SerializeField]
            private TextMeshProUGUI _needNameLabel;

            [SerializeField]
            private TextMeshProUGUI _needStatusLabel;

            public CharacterNeed Need
            {
                get { return _need; }
            }

            public TextMeshProUGUI NeedNameLabel
            {
                get { return _needNameLabel; }
            }

            public TextMeshProUGUI NeedStatusLabel
            {
                get { return _needStatusLabel; }
            }
        }

        /// <summary>
        /// Inspector row linking an item to the label that shows its count.
        /// </summary>
        [Serializable]
        private struct SItemValueLabel
        {
            [SerializeField]
            private IItem _item;

            [SerializeField]
            private TextMeshProUGUI _valueLabel;

            public IItem Item
            {
                get { return _item; }
            }

            public TextMeshProUGUI ValueLabel
            {
                get { return _valueLabel; }
            }
        }
    }
}
