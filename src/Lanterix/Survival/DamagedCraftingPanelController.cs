/*
 * Drives the panel for a crafting system that still needs repair. Show refreshes the resource
 * counters, rebuilds the list of required items and resources from the crafting data, and then
 * enables or disables the controls. The reactivate toggle locks one unit of each required
 * resource, locks each required item and sets ShouldReactivate, which EndOfDayView reads to decide
 * what crafting summary to show. Repair spends the same supplies and marks the crafting system
 * active and repaired.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class DamagedCraftingPanelController : MonoBehaviour, IRefreshInteractable
    {
        [Header("Data")]
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private PlayerResources _playerResources;

        [SerializeField] private LocalizedString _insufficientSupplies;
        [SerializeField] private LocalizedString _sufficientSupplies;

        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private GameObject _resourcePrefab;

        [Header("References")]
        [SerializeField] private ResourcesDisplayController _resourcesDisplayController;

        [SerializeField] private Button _acceptButton;
        [SerializeField] private Toggle _reActivateButton;
        [SerializeField] private Button _closeButton;

        [SerializeField] private TextMeshProUGUI _hasEnoughSuppliesText;
        [SerializeField] private Transform _requiredSuppliesHolder;
        [SerializeField] private GameObject _craftingPaper;

        /// <summary>
        /// Called by EndOfDayView when panel is shown.
        /// </summary>
        public void Show()
        {
            _resourcesDisplayController.Show();

            SetRequiredSupplies();
            SetButtonState();
        }

        /// <summary>
        /// Rebuilds the supply list from scratch on each Show, so entries from an earlier Show are
        /// not duplicated.
        /// </summary>
        private void SetRequiredSupplies()
        {
            foreach (Transform child in _requiredSuppliesHolder)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old children stay
                // under the holder for the rest of this frame.
                Destroy(child.gameObject);
            }

            // Instantiate items first so that they're always visible if space is not sufficient.
            for (int i = 0; i < _craftingData.StaticData.RequiredItems.Length; i++)
            {
                GameObject newItem = Instantiate(_itemPrefab);
                newItem.GetComponentInChildren<Image>().sprite = _craftingData.StaticData.RequiredItems[i].BaseStaticData.ButtonIcon;
                // Passing false keeps the prefab's local layout instead of its world position when
                // it is reparented into the holder.
                newItem.transform.SetParent(_requiredSuppliesHolder, false);
            }

            for (int i = 0; i < _craftingData.StaticData.RequiredResources.Length; i++)
            {
                GameObject newResource = Instantiate(_resourcePrefab);
                newResource.GetComponentInChildren<Image>().sprite = _craftingData.StaticData.RequiredResources[i].Resource.Icon;
                newResource.GetComponentInChildren<TextMeshProUGUI>().text = _craftingData.StaticData.RequiredResources[i].Amount.ToString();
                newResource.transform.SetParent(_requiredSuppliesHolder, false);
            }
        }

        /// <summary>
        /// When the toggle is already checked, both controls stay interactable whatever CanActivate
        /// returns, so the player can still uncheck it.
        /// </summary>
        private void SetButtonState()
        {
            bool buttonState = CanActivate() || _reActivateButton.isOn;

            _acceptButton.interactable = buttonState;
            _reActivateButton.interactable = buttonState;

            // Either LocalizedString is converted to its translated text on assignment.
            _hasEnoughSuppliesText.text = buttonState ? _sufficientSupplies : _insufficientSupplies;
        }

        /// <summary>
        /// Checks if the player has the required resources and items to activate the system.
        /// </summary>
        private bool CanActivate()
        {
            Debug.LogWarning($"Warning: As activating system is no longer used this method may not be working anymore!");
            // Each required resource must be present in the amount needed and still have one
            // lockable unit. A required resource the player has no runtime entry for makes this
            // return false.
            for (int j = 0; j < _craftingData.StaticData.RequiredResources.Length; j++)
            {
                Resource required = _craftingData.StaticData.RequiredResources[j].Resource;
                if (required == null || _playerResources.GetGameResourceById(required.ID) == null)
                {
                    return false;
                }
            }
            // The player's runtime amount is compared with the required amount through the
            // resource types' own < operator. A match also needs one more unit that can be locked.
            for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
            {
                for (int j = 0; j < _craftingData.StaticData.RequiredResources.Length; j++)
                {
                    if (_playerResources.RuntimeResources[i].Resource.Equals(_craftingData.StaticData.RequiredResources[j].Resource))
                    {
                        if (_playerResources.RuntimeResources[i] < _craftingData.StaticData.RequiredResources[j] ||
                            !_playerResources.RuntimeResources[i].CanLock(1))
                        {
                            return false;
                        }
                    }
                }
            }

            // Each required item must be available and still lockable.
            for (int i = 0; i < _craftingData.StaticData.RequiredItems.Length; i++)
            {
                if (!_craftingData.StaticData.RequiredItems[i].BaseRuntimeData.IsAvailable ||
                    !_craftingData.StaticData.RequiredItems[i].IsLockable())
                {
                    //Not enough or not in inventory.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check or uncheck the reactivate toggle. Locks the required supplies when checked and unlocks them when unchecked.
        /// Should be called by the toggle.
        /// </summary>
        public void SetExpeditionReactivated(bool reactivate)
        {
            Debug.LogWarning($"Warning: As activating system is no longer used this method may not be working anymore!");
            // The end-of-day crafting paper follows the toggle directly.
            _craftingPaper.SetActive(reactivate);

            if (reactivate)
            {
                _craftingData.RuntimeData.ShouldReactivate = true;

                for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
                {
                    for (int j = 0; j < _craftingData.StaticData.RequiredResources.Length; j++)
                    {
                        if (_playerResources.RuntimeResources[i].Resource.Equals(_craftingData.StaticData.RequiredResources[j].Resource))
                        {
                            _playerResources.RuntimeResources[i].Lock(1);
                        }
                    }
                }

                for (int i = 0; i < _craftingData.StaticData.RequiredItems.Length; i++)
                {
                    _craftingData.StaticData.RequiredItems[i].Lock();
                }
            }
            else
            {
                _craftingData.RuntimeData.ShouldReactivate = false;

                for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
                {
                    for (int j = 0; j < _craftingData.StaticData.RequiredResources.Length; j++)
                    {
                        if (_playerResources.RuntimeResources[i].Resource.Equals(_craftingData.StaticData.RequiredResources[j].Resource))
                        {
                            _playerResources.RuntimeResources[i].Unlock(1);
                        }
                    }
                }

                for (int i = 0; i < _craftingData.StaticData.RequiredItems.Length; i++)
                {
                    _craftingData.StaticData.RequiredItems[i].Unlock();
                }
            }
        }

        /// <summary>
        /// Pay the repair cost and mark the system as repaired and active.
        /// </summary>
        public void Repair()
        {
            Debug.LogWarning($"Warning: As activating system is no longer used this method may not be working anymore!");
            for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
            {
                for (int j = 0; j < _craftingData.StaticData.RequiredResources.Length; j++)
                {
                    if (_playerResources.RuntimeResources[i].Resource.Equals(_craftingData.StaticData.RequiredResources[j].Resource))
                    {
                        _playerResources.RuntimeResources[i].Unlock(1);
                        _playerResources.RuntimeResources[i] -= _craftingData.StaticData.RequiredResources[j];
                    }
                }
            }

            for (int i = 0; i < _craftingData.StaticData.RequiredItems.Length; i++)
            {
                _craftingData.StaticData.RequiredItems[i].Remove();
                _craftingData.StaticData.RequiredItems[i].Unlock();
            }

            _craftingData.RuntimeData.IsActive = true;
            _craftingData.RuntimeData.IsRepaired = true;
        }

        /// <summary>
        /// Only the close button is re-enabled here. The accept button and toggle state come from
        /// SetButtonState.
        /// </summary>
        public void RefreshInteractable()
        {
            _closeButton.interactable = true;
        }
    }
}
