/*
 * Fills a summary card for a planned or ongoing expedition: the destination's name and image, icon
 * rows for findable resources and items, threats and length, the character's name and icon, and up
 * to _itemImages.Length equipment slots. Each public Set method fetches its data through
 * GetOngoingExpData, which prefers planned data and throws when none is available. The icon rows
 * reuse pooled Image objects held in three lists. Existing icons are shown again and given new
 * sprites, new ones are instantiated only when a row grows, and surplus ones are hidden rather
 * than destroyed.
 */
using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ExpeditionSummaryController : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        [Header("Data")]
        private ExpeditionData _expeditionData = null;

        [SerializeField]
        private LengthsRanges _lengthsRanges = null;

        [SerializeField]
        [Tooltip("Sprite that is used to indicate length of the expedition.")]
        private Sprite _lengthSprite = null;

        [SerializeField]
        [Tooltip("Prefab that is used to display threat, chances and length icons.")]
        private GameObject _destinationIconPrefab = null;

        [SerializeField]
        [Tooltip("Prefab that is used to display character attribute.")]
        private ValueIconController _attributeIconPrefab = null;

        [SerializeField]
        [Tooltip("Field in which destination name will be displayed.")]
        [Header("References")]
        private TextMeshProUGUI _destinationName = null;

        [SerializeField]
        [Tooltip("Field that is used to display destination image.")]
        private Image _destinationImage = null;

        [SerializeField]
        [Tooltip("Holder for supplies that can be found in this expedition point.")]
        private Transform _chanceForHolder = null;

        [SerializeField]
        [Tooltip("Holder for hazards that can be found in this expedition point.")]
        private Transform _hazardsHolder = null;

        [SerializeField]
        [Tooltip("Holder for lenght of expedition.")]
        private Transform _lengthHolder = null;

        [SerializeField]
        [Tooltip("Field in which expedition character name will be displayed.")]
        private TextMeshProUGUI _characterName = null;

        [SerializeField]
        [Tooltip("Field in which expedition character icon will be displayed.")]
        private Image _characterImage = null;

        [SerializeField]
        [Tooltip("Holder for expedition character attributes.")]
        private Transform _attributesHolder = null;

        [SerializeField]
        [Tooltip("Expedition item images fields.")]
        private Image[] _itemImages = default;

        /// <summary>
        /// Each row's pool only grows. Icons beyond the current count stay in the list, inactive.
        /// </summary>
        private List<Image> _currentChancesFor = new List<Image>();
        private List<Image> _currentHazards = new List<Image>();
        private List<Image> _currentLengths = new List<Image>();

        public void SetExpeditionDestination(bool temporaryCard = false)
        {
            ExpeditionRuntimeData.OngoingExpData ongoingData = GetOngoingExpData(temporaryCard);

            _destinationName.text = ongoingData.ChosenDestination.Name;
            _destinationImage.sprite = ongoingData.ChosenDestination.DestinationSprite;

            // Resources to find and the destination's items share one row, resources first,
            // because both arrays go into a single SetIcons call.
            SetIcons(_currentChancesFor, _chanceForHolder, ongoingData.ChosenDestination.ResourcesToFind, ongoingData.ChosenDestination.DynamicData.Items.ToArray());
            SetIcons(_currentHazards, _hazardsHolder, ongoingData.ChosenDestination.Threats.ToArray());
            // The length row repeats one sprite. The count comes from LengthsRanges for the
            // event's minimum and maximum days away.
            SetIcons(_currentLengths, _lengthHolder, _lengthSprite, _lengthsRanges.GetAmountOfLengthsIconsForRange(ongoingData.ChosenDestination.Event.MinimumDaysAway, ongoingData.ChosenDestination.Event.MaximumDaysAway));
        }

        /// <summary>
        /// index runs on across all arrays, so entries fill the row in order without gaps. For
        /// example, 2 resources and 1 item with 5 pooled icons set icons 0 to 2 and hide icons 3
        /// and 4.
        /// </summary>
        private void SetIcons(List<Image> currentIcons, Transform parent, params Array[] arrays)
        {
            int index = 0;
            for (int i = 0; i < arrays.Length; i++)
            {
                for (int j = 0; j < arrays[i].Length; j++)
                {
                    Image icon;
                    if (currentIcons.Count <= index)
                    {
                        // GetComponent searches only the prefab root, so the Image must be on the
                        // root object.
                        icon = Instantiate(_destinationIconPrefab, parent, false).GetComponent<Image>();
                        currentIcons.Add(icon);
                    }
                    else
                    {
                        icon = currentIcons[index];
                        icon.gameObject.SetActive(true);
                    }

                    index++;

                    SetSprite(icon, arrays[i].GetValue(j));
                }
            }
            if (currentIcons.Count > index)
            {
                for (int i = index; i < currentIcons.Count; i++)
                {
                    currentIcons[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sprites are chosen by the runtime type of each entry. An entry of any other type leaves
        /// the icon with whatever sprite it already had.
        /// </summary>
        private void SetSprite(Image icon, object iconHolder)
        {
            if (iconHolder is Resource)
            {
                Resource resource = (Resource)iconHolder;
                icon.sprite = resource.Icon;
            }
            else if (iconHolder is IItem)
            {
                IItem item = (IItem)iconHolder;
                icon.sprite = item.BaseStaticData.IconJournal;
            }
            else if (iconHolder is ExpeditionThreat)
            {
                ExpeditionThreat threat = (ExpeditionThreat)iconHolder;
                icon.sprite = threat.StaticData.Icon;
            }
        }

        /// <summary>
        /// An amount of zero or less creates nothing and hides every pooled icon in the row.
        /// </summary>
        private void SetIcons(List<Image> currentIcons, Transform parent, Sprite newSprite, int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                Image icon;
                if (currentIcons.Count <= i)
                {
                    icon = Instantiate(_destinationIconPrefab, parent, false).GetComponent<Image>();
                    currentIcons.Add(icon);
                }
                else
                {
                    icon = currentIcons[i];
                    icon.gameObject.SetActive(true);
                }
                icon.sprite = newSprite;

            }
            if (currentIcons.Count > amount)
            {
                for (int i = amount; i < currentIcons.Count; i++)
                {
                    currentIcons[i].gameObject.SetActive(false);
                }
            }
        }

        public void SetExpeditionCharacter(bool temporaryCard = false)
        {
            ExpeditionRuntimeData.OngoingExpData ongoingData = GetOngoingExpData(temporaryCard);

            _characterName.text = ongoingData.ExpeditionCharacter.StaticData.Name;
            _characterImage.sprite = ongoingData.ExpeditionCharacter.StaticData.Icons.JournalIcon;
        }

        public void SetExpeditionEquipment(bool temporaryCard = false)
        {
            ExpeditionRuntimeData.OngoingExpData ongoingData = GetOngoingExpData(temporaryCard);

            // Filled slots get alpha 1. Slots with no item get alpha 0 but keep their old sprite,
            // so the slot count is fixed by _itemImages.
            for (int i = 0; i < _itemImages.Length; i++)
            {
                if (ongoingData.ExpeditionItems.Count > i)
                {
                    _itemImages[i].sprite = ongoingData.ExpeditionItems[i].BaseStaticData.IconJournal;
                    _itemImages[i].color = new Color(_itemImages[i].color.r, _itemImages[i].color.g, _itemImages[i].color.b, 1f);
                }
                else
                {
                    _itemImages[i].color = new Color(_itemImages[i].color.r, _itemImages[i].color.g, _itemImages[i].color.b, 0f);
                }
            }
        }

        /// <summary>
        /// With temporaryCard set, or while an expedition is planned, the planned data is used even
        /// if one is also ongoing. Ongoing data is used only when nothing is planned. If the chosen
        /// data is null, a UnityException is thrown instead of returning null.
        /// </summary>
        private ExpeditionRuntimeData.OngoingExpData GetOngoingExpData(bool temporaryCard)
        {
            ExpeditionRuntimeData.OngoingExpData ongoingData = null;
            if (temporaryCard || _expeditionData.RuntimeData.IsPlanned)
            {
                ongoingData = _expeditionData.RuntimeData.PlannedExpeditionData;
            }
            else if (_expeditionData.RuntimeData.IsOngoing)
            {
                ongoingData = _expeditionData.RuntimeData.OngoingExpeditionData;
            }
            if (ongoingData == null)
            {
                throw new UnityException("OngoingExpData is null in ExpeditionSummaryController.");
            }
            return ongoingData;
        }
    }
}
