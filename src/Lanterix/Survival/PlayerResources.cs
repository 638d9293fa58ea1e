/*
 * The player's resource stock as a ScriptableObject, held as a runtime list of GameResource
 * entries that is rebuilt from a start list on reset. The add, set and remove methods change
 * amounts and clamp them to 0.._maxResourcesAmount. The stock is saved as parallel ID and amount
 * lists. The lock methods act on the runtime entry with the same resource ID. The crafting UI
 * variants ask CraftingManager for the planned action and count the resources listed by the
 * current crafting operation as though they were back with the player.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Core;
using RG.Core.Base;
using RG.Core.SaveSystem;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Crafting/New Player Resources", fileName = "New Player Resources")]
    public class PlayerResources : RGScriptableObject, ISaveable
    {
        [Tooltip("Event to which data will be save and load")]
        [SerializeField]
        private SaveEvent _saveEvent;
        [SerializeField]
        private int _maxResourcesAmount = 999;

        [SerializeField]
        private List<GameResource> _startResources;
        [SerializeField]
        private List<GameResource> _runtimeResources;

        private const string ERROR_MESSAGE = "There is no {0} in the resource list";
        private const string PLAYER_RESOURCE_PREFIX = "playerResource";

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

        public List<GameResource> RuntimeResources
        {
            get { return _runtimeResources; }
        }

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            _runtimeResources.Clear();
			Unregister();
        }

        /// <summary>
        /// For each incoming entry, every runtime entry with an equal resource gets the amount
        /// added and clamped to 0..max. Incoming resources missing from the list are ignored
        /// without error.
        /// </summary>
        public void AddResources(List<GameResource> resources)
        {
            for (int i = 0; i < resources.Count; i++)
            {
                for (int j = 0; j < _runtimeResources.Count; j++)
                {
                    if (_runtimeResources[j].Resource.Equals(resources[i].Resource))
                    {
                        _runtimeResources[j].Amount += resources[i].Amount;
                        _runtimeResources[j].Amount = Mathf.Clamp(_runtimeResources[j].Amount, 0, _maxResourcesAmount);
                    }
                }
            }
        }

        public void ClearResources()
        {
            // Zeroes the amounts but keeps the entries, so later lookups still find them.
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                _runtimeResources[i].Amount = 0;
            }
        }

        public int GetResourceValue(Resource s)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.Equals(s))
                {
                    return _runtimeResources[i].Amount;
                }
            }

            throw new UnityException(string.Format(ERROR_MESSAGE, s.Name));
        }

        /// <summary>
        /// When a plan other than NONE or RECYCLE is active, the result includes what the current
        /// operation lists for this resource: 5 held plus 3 listed shows 8. The resource must have
        /// a runtime entry, because the lookup result is dereferenced.
        /// </summary>
        public int GetResourceValueForCraftingUI(Resource resource)
        {
            var craftingSystem = CraftingManager.GetCraftingSystem();
            var playerResource = GetGameResourceById(resource.ID);
            if (craftingSystem.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.NONE
                && craftingSystem.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.RECYCLE)
            {
                var craftingItemAction = craftingSystem.RuntimeData.GetCurrentCraftingOperation();
                if (craftingItemAction == null)
                {
                    return playerResource.CurrentAmount;
                }
                for (int i = 0; i < craftingItemAction.Resources.Count; i++)
                {
                    if (craftingItemAction.Resources[i].Resource.ID == playerResource.Resource.ID)
                    {
                        return playerResource.CurrentAmount + craftingItemAction.Resources[i].Amount;
                    }
                }
            }

            return playerResource.CurrentAmount;
        }

        /// <summary>
        /// Matches by Resource.Equals and clamps the amount: SetResource(r, 1200) stores 999 and a
        /// negative value stores 0.
        /// </summary>
        public void SetResource(Resource r, int amount)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.Equals(r))
                {
                    _runtimeResources[i].Amount = amount;
                    _runtimeResources[i].Amount = Mathf.Clamp(_runtimeResources[i].Amount, 0, _maxResourcesAmount);
                    return;
                }
            }

            throw new UnityException(string.Format(ERROR_MESSAGE, r.Name));
        }

        /// <summary>
        /// ID-based variant used on load; it throws if a saved ID has no runtime entry.
        /// </summary>
        private void SetResource(string id, int amount)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.ID == id)
                {
                    _runtimeResources[i].Amount = amount;
                    _runtimeResources[i].Amount = Mathf.Clamp(_runtimeResources[i].Amount, 0, _maxResourcesAmount);
                    return;
                }
            }

            throw new UnityException(string.Format(ERROR_MESSAGE, id));
        }

        /// <summary>
        /// Returns how much was actually added. With 990 held, adding 20 gives 1010, which is
        /// clamped to 999, and 9 is returned. Only the upper bound is checked, so a negative amount
        /// is applied and returned unchanged.
        /// </summary>
        public int AddResource(Resource r, int amount)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.Equals(r))
                {
                    int oldAmount = _runtimeResources[i].Amount;
                    _runtimeResources[i].Amount += amount;

                    if (_runtimeResources[i].Amount > _maxResourcesAmount)
                    {
                        _runtimeResources[i].Amount = Mathf.Clamp(_runtimeResources[i].Amount, 0, _maxResourcesAmount);
                        return _maxResourcesAmount - oldAmount;
                    }
                    else
                    {
                        return amount;
                    }
                }
            }

            throw new UnityException(string.Format(ERROR_MESSAGE, r.Name));
        }

        /// <summary>
        /// Clamps at 0, so removing 5 from 3 leaves 0 without error.
        /// </summary>
        public void RemoveResource(Resource r, int amount)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.Equals(r))
                {
                    _runtimeResources[i].Amount -= amount;
                    _runtimeResources[i].Amount = Mathf.Clamp(_runtimeResources[i].Amount, 0, _maxResourcesAmount);
                    return;
                }
            }

            throw new UnityException(string.Format(ERROR_MESSAGE, r.Name));
        }

        /// <summary>
        /// Returns the amount actually taken. With 3 held, removing 5 gives -2, so amountTaken is 5
        /// + (-2) = 3 and the stock is set to 0.
        /// </summary>
        public int RemoveResourceAndGetRemovedAmount(Resource r, int amount)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.Equals(r))
                {
                    _runtimeResources[i].Amount -= amount;
                    if (_runtimeResources[i].Amount < 0)
                    {
                        int amountTaken = amount + _runtimeResources[i].Amount;
                        _runtimeResources[i].Amount = 0;
                        return amountTaken;
                    }
                    return amount;
                }
            }

            throw new UnityException(string.Format(ERROR_MESSAGE, r.Name));
        }

        /// <summary>
        /// Every entry must pass CanLock; an empty list passes.
        /// </summary>
        public bool CanLock(List<GameResource> resources)
        {
            for (int i = 0; i < resources.Count; i++)
            {
                if (!CanLock(resources[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public bool CanLockForCraftingUI(List<GameResource> resources)
        {
            for (int i = 0; i < resources.Count; i++)
            {
                if (!CanLockForCraftingUI(resources[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deducts what the current operation already lists for this resource from the requirement,
        /// so needing 4 with 3 listed checks CanLock(1). A planned item counts any action except
        /// NONE and RECYCLE. A planned system, checked only when no item is planned, counts only
        /// UPGRADE. Every other case checks the full amount.
        /// </summary>
        public bool CanLockForCraftingUI(GameResource resource)
        {
            var craftingSystem = CraftingManager.GetCraftingSystem();
            var playerResource = GetGameResourceById(resource.Resource.ID);
            if (craftingSystem.RuntimeData.PlannedCraftingActionData.Item != null)
            {
                if (craftingSystem.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.NONE
                    && craftingSystem.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.RECYCLE)
                {
                    var craftingItemAction = craftingSystem.RuntimeData.GetCurrentCraftingOperation();
                    if (craftingItemAction == null)
                    {
                        return playerResource.CanLock(resource.Amount);
                    }
                    for (int i = 0; i < craftingItemAction.Resources.Count; i++)
                    {
                        if (craftingItemAction.Resources[i].Resource.ID == resource.Resource.ID)
                        {
                            return playerResource.CanLock(resource.Amount - craftingItemAction.Resources[i].Amount);
                        }
                    }
                }
            }
            else if (craftingSystem.RuntimeData.PlannedCraftingActionData.System != null)
            {
                if (craftingSystem.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction == EPlannedCraftingAction.UPGRADE)
                {
                    var craftingSystemAction = craftingSystem.RuntimeData.GetCurrentCraftingOperation();
                    if (craftingSystemAction == null)
                    {
                        return playerResource.CanLock(resource.Amount);
                    }
                    for (int i = 0; i < craftingSystemAction.Resources.Count; i++)
                    {
                        if (craftingSystemAction.Resources[i].Resource.ID == resource.Resource.ID)
                        {
                            return playerResource.CanLock(resource.Amount - craftingSystemAction.Resources[i].Amount);
                        }
                    }
                }
            }
            return playerResource.CanLock(resource.Amount);
        }

        /// <summary>
        /// Linear scan that returns null when the ID is missing. The CanLock, Lock and Unlock
        /// overloads dereference the result, so an unknown ID throws NullReferenceException there.
        /// </summary>
        public GameResource GetGameResourceById(string id)
        {
            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                if (_runtimeResources[i].Resource.ID == id)
                {
                    return _runtimeResources[i];
                }
            }

            return null;
        }

        /// <summary>
        /// With safe set, every entry is checked first, so either all resources are removed or none
        /// are. With safe false, each removal is clamped at 0. An unknown resource throws either
        /// way.
        /// </summary>
        public bool RemoveResources(List<GameResource> resources, bool safe = true)
        {
            if (safe && !CanLock(resources))
            {
                return false;
            }

            for (int i = 0; i < resources.Count; i++)
            {
                RemoveResource(resources[i].Resource, resources[i].Amount);
            }

            return true;
        }

        public bool CanLock(GameResource resource)
        {
            GameResource playerResource = GetGameResourceById(resource.Resource.ID);
            return playerResource.CanLock(resource.Amount);
        }

        public bool CanLock(Resource resource, int amount)
        {
            GameResource playerResource = GetGameResourceById(resource.ID);
            return playerResource.CanLock(amount);
        }

        public void Lock(GameResource resource)
        {
            GameResource playerResource = GetGameResourceById(resource.Resource.ID);
            playerResource.Lock(resource.Amount);
        }

        public void Unlock(GameResource resource)
        {
            GameResource playerResource = GetGameResourceById(resource.Resource.ID);
            playerResource.Unlock(resource.Amount);
        }

        #region Save System

        /// <summary>
        /// Writes amounts and IDs as two parallel lists in runtime-list order, so index i of each
        /// list describes the same resource.
        /// </summary>
        public string Serialize()
        {
            PlayerResourceWrapper wrapper = new PlayerResourceWrapper();
            wrapper.ResourceAmount = new List<int>();
            wrapper.ResourceID = new List<string>();

            for (int i = 0; i < _runtimeResources.Count; i++)
            {
                wrapper.ResourceAmount.Add(_runtimeResources[i].Amount);
                wrapper.ResourceID.Add(_runtimeResources[i].Resource.ID);
            }

            return JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// Applies each saved pair through SetResource. Amounts are clamped, entries absent from
        /// the save keep their current amount, and a saved ID with no runtime entry throws
        /// UnityException.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            PlayerResourceWrapper wrapper = JsonUtility.FromJson<PlayerResourceWrapper>(jsonData);
            for (int i = 0; i < wrapper.ResourceAmount.Count; i++)
            {
                SetResource(wrapper.ResourceID[i], wrapper.ResourceAmount[i]);
            }
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }

        public string ID
        {
            get { return Guid; }
        }

        /// <summary>
        /// Rebuilds the runtime list from clones of the start entries, dropping every current
        /// entry, including any that the start list lacks.
        /// </summary>
        public void ResetData()
        {
            _runtimeResources.Clear();
            for (int i = 0; i < _startResources.Count; i++)
            {
                _runtimeResources.Add((GameResource)_startResources[i].Clone());
            }
        }

        public override string GuidPrefix => PLAYER_RESOURCE_PREFIX;

        #endregion

    }
}
