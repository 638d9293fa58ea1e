/*
 * Wraps one character slot toggle in the expedition panel and exposes its on, interactable and
 * togglable flags together with the Character it shows.
 */
using RG.Core.Base;
using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ExpeditionCharacterSlotController : MonoBehaviour
    {
        [Header("References")]
        [Tooltip("Reference to toggle that is used for this character slot.")]
        [SerializeField]
        private NavigationOverrideToggle _toggle;

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        public bool IsOn
        {
            get => _toggle.isOn;
            set => _toggle.isOn = value;
        }

        public bool Interactable
        {
            get => _toggle.interactable;
            set => _toggle.interactable = value;
        }

        public bool Togglable
        {
            get => _toggle.Togglable;
            set => _toggle.Togglable = value;
        }
        
        public Character Character { get; private set; }

        /// <summary>
        /// This method can only disable the toggle, which it does when the character has a status
        /// preventing expeditions or cannot be locked.
        /// ExpeditionCharacterSlotsController.RefreshCharacters later makes it interactable again
        /// and decides whether it can be toggled.
        /// </summary>
        public void SetCharacter(Character character)
        {
            Character = character;

            if (Character.RuntimeData.HasStatusPreventingGoingOnExpeditions() | !Character.CanLock())
            {
                _toggle.interactable = false;
            }

            // Living characters show their journal icon, and dead characters show the dead icon.
            if (Character.RuntimeData.IsAlive())
            {
                _toggle.image.sprite = Character.StaticData.Icons.JournalIcon;
            }
            else
            {
                _toggle.image.sprite = Character.StaticData.Icons.DeadIcon;
            }
        }
    }
}
