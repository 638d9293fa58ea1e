/*
 * Explains why the expedition panel is blocked, and can also fill a view of the expedition in
 * progress. Initialize shows the description content, hides the expedition content and picks one
 * title and description pair of localized terms by priority. No planet deck comes first, then
 * crafting ongoing or planned on the expedition or suit system, then an expedition under way, then
 * a lone surviving character. Otherwise it uses the terms held in runtime data. SetBlockedReason
 * swaps in default terms when a chosen term is empty. The private SetExpedition helpers and
 * SetElapsedDays read OngoingExpeditionData directly.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class LockedPanelController : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        [Header("Data")]
        private ExpeditionData _expeditionData = null;

        [SerializeField]
        [Tooltip("Sprite that is used to show that this item slot was not used.")]
        private Sprite _lockedItemSprite = null;

        [SerializeField]
        [Tooltip("Term for \"days\" in elapsed days field.")]
        private LocalizedString _daysTerm = null;

        [SerializeField]
        [Tooltip("Field in which destination name will be displayed.")]
        [Header("References")]
        private TextMeshProUGUI _destinationName = null;

        [SerializeField]
        [Tooltip("Field that is used to display destination image.")]
        private Image _destinationImage = null;

        [SerializeField]
        [Tooltip("Field in which expedition character name will be displayed.")]
        private TextMeshProUGUI _characterName = null;

        [SerializeField]
        [Tooltip("Field in which expedition character icon will be displayed.")]
        private Image _characterImage = null;

        [SerializeField]
        [Tooltip("Expedition item images fields.")]
        private Image[] _itemImages = default;

        [SerializeField]
        [Tooltip("Field that is used to display how many days elapsed since beginning of the expedition.")]
        private TextMeshProUGUI _elapsedDays = null;

        [SerializeField]
        [Tooltip("Field for title explaining why expedition system is blocked.")]
        private TextMeshProUGUI _blockedTitle = null;

        [SerializeField]
        [Tooltip("Field for description explaining why expedition system is blocked.")]
        private TextMeshProUGUI _blockedDescription = null;

        [SerializeField]
        [Tooltip("Reference to blocked panel content that displays information about ongoing expedition.")]
        private GameObject _expeditionContent = null;

        [SerializeField]
        [Tooltip("Reference to blocked panel content that displays text information.")]
        private GameObject _descriptionContent = null;

        [SerializeField]
        private CraftingData _craftingData = null;

        [SerializeField]
        private SuitData _suitData = null;

        public void Initialize()
        {
            _descriptionContent.SetActive(true);
            _expeditionContent.SetActive(false);

            // Only the first matching case applies, so a missing planet deck hides every other
            // reason.
            if (_expeditionData.RuntimeData.CurrentPlanetDeck == null)
            {
                SetBlockedReason(
                    _expeditionData.StaticData.BlockedPanelNoPlanetTitleTerm,
                    _expeditionData.StaticData.BlockedPanelNoPlanetDescriptionTerm);
            }
            else if (_craftingData.RuntimeData.IsOngoing &&
                (_craftingData.RuntimeData.OngoingCraftingActionData.System == _expeditionData ||
                _craftingData.RuntimeData.OngoingCraftingActionData.System == _suitData) ||
                _craftingData.RuntimeData.IsPlanned &&
                (_craftingData.RuntimeData.PlannedCraftingActionData.System == _expeditionData ||
                _craftingData.RuntimeData.PlannedCraftingActionData.System == _suitData))
            {
                // Reached when crafting is ongoing, or planned, with its System set to the
                // expedition or suit data. && binds before ||, so each IsOngoing or IsPlanned
                // check pairs only with its own System checks.
                SetBlockedReason(
                    _expeditionData.RuntimeData.BlockedPanelTitleTerm,
                    _expeditionData.StaticData.BlockedPanelUpgradeInProgressTerm);
            }
            else if (_expeditionData.RuntimeData.IsOngoing)
            {
                SetBlockedReason(
                    _expeditionData.StaticData.BlockedPanelOngoingTitleTerm,
                    _expeditionData.StaticData.BlockedPanelOngoingDescriptionTerm);
            }
            else if (CharacterManager.Instance.GetCharacterList().GetLiveCharactersCount() == 1)
            {
                // Applies when exactly one character is alive. The title comes from runtime data
                // and the description from the captain-alone term.
                SetBlockedReason(
                    _expeditionData.RuntimeData.BlockedPanelTitleTerm,
                    _expeditionData.StaticData.BlockedPanelCaptainAloneTerm);
            }
            else
            {
                SetBlockedReason(
                    _expeditionData.RuntimeData.BlockedPanelTitleTerm,
                    _expeditionData.RuntimeData.BlockedPanelDescriptionTerm);
            }
        }

        private void SetExpeditionCharacter()
        {
            _characterImage.sprite = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.StaticData.Icons.JournalIcon;
            // Shows the first name and surname separated by a single space.
            _characterName.text = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.StaticData.Name + " " + _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.StaticData.Surname;
        }

        private void SetExpeditionDestination()
        {
            _destinationName.text = _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.Name;
            _destinationImage.sprite = _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.DestinationSprite;
        }

        private void SetExpeditionEquipment()
        {
            // Filled slots get alpha 1 and the rest alpha 0, so empty slots keep their old sprite
            // but are hidden.
            for (int i = 0; i < _itemImages.Length; i++)
            {
                if (_expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems.Count > i)
                {
                    _itemImages[i].sprite = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseStaticData.IconJournal;
                    _itemImages[i].color = new Color(_itemImages[i].color.r, _itemImages[i].color.g, _itemImages[i].color.b, 1f);
                }
                else
                {
                    _itemImages[i].color = new Color(_itemImages[i].color.r, _itemImages[i].color.g, _itemImages[i].color.b, 0f);
                }
            }
        }

        private void SetElapsedDays()
        {
            // The day count is joined to the localized "days" term, which converts implicitly to
            // its translated string.
            _elapsedDays.text = _expeditionData.RuntimeData.ElapsedExpeditionTime + " " + _daysTerm;
        }

        private void SetBlockedReason(LocalizedString title, LocalizedString description)
        {
            // A term with an empty mTerm falls back to the static default. The default terms are
            // used as they are, without the same check.
            if (String.IsNullOrEmpty(title.mTerm))
            {
                title = _expeditionData.StaticData.BlockedPanelDefaultTitleTerm;
            }
            if (String.IsNullOrEmpty(description.mTerm))
            {
                description = _expeditionData.StaticData.BlockedPanelDefaultDescriptionTerm;
            }
            _blockedTitle.text = title;
            _blockedDescription.text = description;
        }
    }
}
