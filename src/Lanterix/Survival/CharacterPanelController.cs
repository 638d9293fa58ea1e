/*
 * Drives the character section of the expedition planning panel. It stores the chosen character in
 * the shared ExpeditionData planned expedition, locks or unlocks that character, sets the parent
 * panel's accept button, and redraws the name, the status line and the attribute icons. A
 * selection arrives from ExpeditionCharacterSlotsController, whose SetCurrentCharacter calls
 * SetCharacter when a slot toggle changes. This controller in turn asks that slots controller to
 * fill and refresh its slots. Initialize has to run before RefreshInteractable, because refreshing
 * reads the characters placed into the slots.
 */
using RG.Lanterix.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Survival
{
    public class CharacterPanelController : MonoBehaviour, IRefreshInteractable
    {
        [Header("Data")] [Tooltip("Expedition Data scriptable object that holds data about expeditions.")] [SerializeField]
        private ExpeditionData _expeditionData;

        [Tooltip("Prefab for attribute displayed in Characters Panel when character is selected.")]
        [SerializeField]
        private ValueIconController _attributeTemplatePrefab;

        [Tooltip("Prefab for need displayed in Characters Panel when character is selected.")]
        [SerializeField]
        private ValueIconController _needTemplatePrefab;

        [Header("References")]
        [Tooltip("Reference to repaired expedition panel controller which is the parent of this object.")]
        [SerializeField]
        private RepairedExpeditionPanelController _repairedExpeditionPanelController;

        [Tooltip("Reference to controller of available characters to choose from when sending expedition.")]
        [SerializeField]
        private ExpeditionCharacterSlotsController _expeditionCharacterSlotsController;

        [Tooltip("Field that is used to display characters name or CHOOSE CHARACTER text.")] [SerializeField]
        private TextMeshProUGUI _characterNameText;
        [Tooltip("Field that is used to display active statuses for character.")] [SerializeField]
        private TextMeshProUGUI _characterNeedStatusesText;

        [Tooltip("Character Attributes object that will be enabled when character is selected.")] [SerializeField]
        private GameObject _characterAttributes;

        [Tooltip("Characters needs object that will be enabled when character is selected.")] [SerializeField]
        private GameObject _characterNeeds;

        [Tooltip("Holder for attributes icons for the selected character.")] [SerializeField]
        private Transform _characterAttributesHolder;

        [Tooltip("Holder for needs icons for the selected character.")] [SerializeField]
        private Transform _characterNeedsHolder;

        /// <summary>
        /// Restores the view from whatever character is already planned, so reopening the panel
        /// keeps the earlier choice. SetAvailableCharacters must fill the slots before
        /// RefreshCharacters, which reads the Character of each visible slot.
        /// </summary>
        public void Initialize()
        {
            _repairedExpeditionPanelController.SetAcceptButtonInteractable(_expeditionData.RuntimeData
                .PlannedExpeditionData.ExpeditionCharacter != null);
            SetCharacterInfo(_expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter);
            _expeditionCharacterSlotsController.SetAvailableCharacters();

            _expeditionCharacterSlotsController.RefreshCharacters();
        }

        /// <summary>
        /// Re-evaluates which slots can be toggled, for example after a character gains or loses a
        /// status that blocks expeditions.
        /// </summary>
        public void RefreshInteractable()
        {
            _expeditionCharacterSlotsController.RefreshCharacters();
        }

        /// <summary>
        /// Turns every slot toggle off and unlocks each slot's character.
        /// </summary>
        public void ResetCharacters()
        {
            _expeditionCharacterSlotsController.SetAllTogglesOff();
        }

        /// <summary>
        /// Set character to be sent on the expedition.
        /// </summary>
        /// <param name="character">Set to null to unselect character.</param>
        public void SetCharacter(Character character)
        {
            // There are three cases. Null with a planned character unlocks and clears that
            // character. A non-null character becomes the planned one and is locked. Null with
            // nothing planned changes no data. The button and the info below are updated in every
            // case.
            if (character == null && _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter != null)
            {
                // If there is no character, we unselect it and unlock it.
                _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter.Unlock();
                _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter = null;
            }
            else if (character != null)
            {
                // If there is character we select it and lock it.
                _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter = character;
                _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter.Lock();
            }

            // The accept button depends only on whether a character was passed; for example,
            // passing null disables it.
            _repairedExpeditionPanelController.SetAcceptButtonInteractable(character != null);
            SetCharacterInfo(character);
        }

        /// <summary>
        /// Rebuilds the info area on every call. It destroys the old attribute icons, rewrites the
        /// status line and instantiates one icon for each current attribute.
        /// </summary>
        private void SetCharacterInfo(Character character)
        {
            if (character != null)
            {
                _characterNameText.text = character.StaticData.FullName;

                // Destroy is deferred to the end of the frame, so enumerating the holder's
                // children while destroying them does not skip any.
                foreach (Transform t in _characterAttributesHolder)
                {
                    Destroy(t.gameObject);
                }

                // The status line is rebuilt by appending each need's visible status name plus a
                // space. For example, two visible statuses give "Hungry Tired " with a trailing
                // space. Null or hidden statuses are left out.
                _characterNeedStatusesText.text = string.Empty;
                for (int i = 0; i < character.RuntimeData.CurrentNeeds.Count; i++)
                {
                    var needStatus = character.RuntimeData.CurrentNeeds[i].GetNeedStatus();
                    var characterStatus = character.RuntimeData.CurrentNeeds[i].GetCharacterStatusForNeedStatus(needStatus);
                    if (characterStatus != null && characterStatus.IsVisibleInUI)
                    {
                        _characterNeedStatusesText.text += $"{characterStatus.Name} ";
                    }
                }
                
                for (int i = 0; i < character.RuntimeData.CurrentAttributes.Count; i++)
                {
                    var attributeIconController =
                        Instantiate(_attributeTemplatePrefab, _characterAttributesHolder);
                    var attribute = character.RuntimeData.CurrentAttributes[i].Attribute;
                    var attributeValue = character.RuntimeData.GetAttributeByObject(attribute);
                    // The icon comes from the attribute level that matches the character's current
                    // value, which is looked up through GetAttributeByObject.
                    attributeIconController.SetSprite(attribute.GetAttributeLevel(attributeValue.Value).Icon);
                }

                _characterAttributes.SetActive(true);
            }
            else
            {
                // With no character, the name is blanked and the attributes block is hidden.
                _characterNameText.text = string.Empty;
                _characterAttributes.SetActive(false);
            }
        }
    }
}
