/*
 * Builds the panel for repairing a damaged expedition system. It lists the required items and
 * resources and the player's current resources, and enables the accept and re-activate controls
 * only while the requirements check passes or re-activation is already chosen. Initialize rebuilds
 * both lists from the ExpeditionData and PlayerResources assets, which hold all the state, so the
 * panel keeps none of its own. SetExpeditionReactivated calls Lock(1) or Unlock(1) on the matching
 * player resources and Lock or Unlock on the required items, and sets ShouldReactivate to match.
 * RepairExpedition later undoes that lock, deducts the requirements and marks the system active
 * and repaired.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

namespace RG.Lanterix.Survival
{
    public class DamagedExpeditionPanelController : MonoBehaviour, IRefreshInteractable
    {
        [SerializeField]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        [Header("Data")]
        private ExpeditionData _expeditionData = default;

        [SerializeField]
        [Tooltip("Player Resources scriptable object holding informations about available resources.")]
        private PlayerResources _playerResources = default;

        [SerializeField]
        [Tooltip("Term with \"INSUFFICIENT SUPPLIES\" text.")]
        private LocalizedString _insufficientSupplies = default;

        [SerializeField]
        [Tooltip("Term with \"SUFFICIENT SUPPLIES\" text.")]
        private LocalizedString _sufficientSupplies = default;

        [SerializeField]
        [Tooltip("Prefab for item that will be used for displaying items needed to re-activate the system.")]
        private GameObject _itemPrefab = default;

        [SerializeField]
        [Tooltip("Prefab for resource that will be used for displaying resource needed to re-activate the system.")]
        private GameObject _resourcePrefab = default;

        [SerializeField]
        [Tooltip("Holder where required items and resources will be displayed in the panel.")]
        [Header("References")]
        private Transform _requiredSuppliesHolder = default;

        [SerializeField]
        [Tooltip("Holder where available resources will be displayed in the panel.")]
        private Transform _availableResourcesHolder = default;

        [SerializeField]
        [Tooltip("Reference to the toggle that will be enabled when there are sufficent supplies to re-activate the system.")]
        private Toggle _reActivateButton = default;

        [SerializeField]
        [Tooltip("Reference to the button that will be enabled if _reActivateToggle isOn")]
        private Button _acceptButton = default;

        [SerializeField]
        private Button _closeButton = default;

        [SerializeField]
        [Tooltip("Reference to the field where text about sufficient supplies will be displayed.")]
        private TextMeshProUGUI _hasEnoughSuppliesText = default;

        /// <summary>
        /// Rebuilds the panel from current data, so it can be called again each time the panel is
        /// shown. SetButtonState reads the toggle's current isOn value, so the toggle's state from
        /// before the call counts here.
        /// </summary>
        public void Initialize()
        {
            SetRequiredSupplies();
            SetButtonState();
            SetAvailableResources();
        }

        private void SetRequiredSupplies()
        {
            // Enumerating a Transform visits its direct children. Unity's Destroy is deferred to
            // the end of the frame, so the loop is not disturbed, and the old children stay in the
            // holder until then.
            foreach (Transform child in _requiredSuppliesHolder)
            {
                Destroy(child.gameObject);
            }
            // Items are added first and resources after, so in the holder the item icons always
            // come before the resource icons.
            for (int i = 0; i < _expeditionData.StaticData.RequiredItems.Length; i++)
            {
                var item = Instantiate(_itemPrefab);
                // GetComponentInChildren also searches the root, so the first Image found in the
                // prefab gets the icon.
                item.GetComponentInChildren<Image>().sprite = _expeditionData.StaticData.RequiredItems[i].BaseStaticData.ButtonIcon;
                // Passing false keeps the prefab's local layout values rather than its world
                // position under the new parent.
                item.transform.SetParent(_requiredSuppliesHolder, false);
            }
            for (int i = 0; i < _expeditionData.StaticData.RequiredResources.Length; i++)
            {
                var resource = Instantiate(_resourcePrefab);
                resource.GetComponentInChildren<Image>().sprite = _expeditionData.StaticData.RequiredResources[i].Resource.Icon;
                // A resource entry shows the required amount as text. Item entries have no count.
                resource.GetComponentInChildren<TextMeshProUGUI>().text = _expeditionData.StaticData.RequiredResources[i].Amount.ToString();
                resource.transform.SetParent(_requiredSuppliesHolder, false);
            }
        }

        private void SetAvailableResources()
        {
            foreach (Transform child in _availableResourcesHolder)
            {
                Destroy(child.gameObject);
            }
            // One entry is made for every runtime resource the player has, whether or not the
            // expedition needs it.
            for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
            {
                var resource = Instantiate(_resourcePrefab);
                resource.GetComponentInChildren<Image>().sprite = _playerResources.RuntimeResources[i].Resource.Icon;
                resource.GetComponentInChildren<TextMeshProUGUI>().text = _playerResources.RuntimeResources[i].Amount.ToString();
                resource.transform.SetParent(_availableResourcesHolder, false);
            }
        }

        private void SetButtonState()
        {
            // The toggle being on also counts, so once re-activation is chosen the controls stay
            // usable even if the requirements check would now fail.
            var isActive = CanActivate() || _reActivateButton.isOn;
            _acceptButton.interactable = isActive;
            _reActivateButton.interactable = isActive;
            // The LocalizedString fields are assigned straight to the text through I2's implicit
            // conversion to the translated string.
            _hasEnoughSuppliesText.text = isActive ? _sufficientSupplies : _insufficientSupplies;
        }

        /// <summary>
        /// Runs three passes and stops at the first failure. First, every required resource must be
        /// non-null and known to the player. Second, each matching pair must pass the &lt;
        /// comparison and CanLock(1). Third, every required item must be available and lockable. If
        /// the expedition has no required items or resources, the method returns true.
        /// </summary>
        private bool CanActivate()
        {
            Debug.LogWarning("Warning: As activating system is no longer used this method may not be working anymore!");
            // A required resource the player has no entry for makes this return false.
            for (int j = 0; j < _expeditionData.StaticData.RequiredResources.Length; j++)
            {
                Resource required = _expeditionData.StaticData.RequiredResources[j].Resource;
                if (required == null || _playerResources.GetGameResourceById(required.ID) == null)
                {
                    return false;
                }
            }
            for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
            {
                for (int j = 0; j < _expeditionData.StaticData.RequiredResources.Length; j++)
                {
                    // Resources are matched with Equals. A resource listed twice in the
                    // requirements is checked once per entry.
                    if (!_playerResources.RuntimeResources[i].Resource.Equals(_expeditionData.StaticData.RequiredResources[j].Resource))
                    {
                        continue;
                    }
                    // The comparison uses the < operator defined on the resource types, not a
                    // plain amount field.
                    if (_playerResources.RuntimeResources[i] < _expeditionData.StaticData.RequiredResources[j])
                    {
                        return false;
                    }
                    if (!_playerResources.RuntimeResources[i].CanLock(1))
                    {
                        return false;
                    }
                }
            }
            for (int i = 0; i < _expeditionData.StaticData.RequiredItems.Length; i++)
            {
                if (!_expeditionData.StaticData.RequiredItems[i].BaseRuntimeData.IsAvailable)
                {
                    return false;
                }
                if (!_expeditionData.StaticData.RequiredItems[i].IsLockable())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The true and false branches mirror each other. Each matching pair gets Lock(1) or
        /// Unlock(1), and a resource listed twice in the requirements is locked or unlocked twice.
        /// </summary>
        public void SetExpeditionReactivated(bool reactivate)
        {
            Debug.LogWarning("Warning: As activating system is no longer used this method may not be working anymore!");
            if (!reactivate)
            {
                _expeditionData.RuntimeData.ShouldReactivate = false;
                for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
                {
                    for (int j = 0; j < _expeditionData.StaticData.RequiredResources.Length; j++)
                    {
                        if (!_playerResources.RuntimeResources[i].Resource.Equals(_expeditionData.StaticData.RequiredResources[j].Resource))
                        {
                            continue;
                        }
                        _playerResources.RuntimeResources[i].Unlock(1);
                    }
                }
                for (int i = 0; i < _expeditionData.StaticData.RequiredItems.Length; i++)
                {
                    _expeditionData.StaticData.RequiredItems[i].Unlock();
                }
            }
            else
            {
                _expeditionData.RuntimeData.ShouldReactivate = true;
                for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
                {
                    for (int j = 0; j < _expeditionData.StaticData.RequiredResources.Length; j++)
                    {
                        if (!_playerResources.RuntimeResources[i].Resource.Equals(_expeditionData.StaticData.RequiredResources[j].Resource))
                        {
                            continue;
                        }
                        _playerResources.RuntimeResources[i].Lock(1);
                    }
                }
                for (int i = 0; i < _expeditionData.StaticData.RequiredItems.Length; i++)
                {
                    _expeditionData.StaticData.RequiredItems[i].Lock();
                }
            }
        }

        /// <summary>
        /// Must follow SetExpeditionReactivated(true). Each matching resource is first released
        /// with Unlock(1), which balances the earlier Lock(1), and then has the required entry
        /// subtracted with the type's -= operator. The result is written back into the list slot.
        /// </summary>
        public void RepairExpedition()
        {
            Debug.LogWarning("Warning: As activating system is no longer used this method may not be working anymore!");
            for (int i = 0; i < _playerResources.RuntimeResources.Count; i++)
            {
                for (int j = 0; j < _expeditionData.StaticData.RequiredResources.Length; j++)
                {
                    if (!_playerResources.RuntimeResources[i].Resource.Equals(_expeditionData.StaticData.RequiredResources[j].Resource))
                    {
                        continue;
                    }
                    _playerResources.RuntimeResources[i].Unlock(1);
                    _playerResources.RuntimeResources[i] -= _expeditionData.StaticData.RequiredResources[j];
                }
            }
            for (int i = 0; i < _expeditionData.StaticData.RequiredItems.Length; i++)
            {
                // Each required item is removed and then unlocked, releasing the Lock from
                // SetExpeditionReactivated(true).
                _expeditionData.StaticData.RequiredItems[i].Remove();
                _expeditionData.StaticData.RequiredItems[i].Unlock();
            }

            // Both flags are set here, but ShouldReactivate is left as it was.
            _expeditionData.RuntimeData.IsActive = true;
            _expeditionData.RuntimeData.IsRepaired = true;
        }

        /// <summary>
        /// Only the close button is re-enabled here. The accept and toggle states are left to
        /// SetButtonState.
        /// </summary>
        public void RefreshInteractable()
        {
            _closeButton.interactable = true;
        }
    }
}
