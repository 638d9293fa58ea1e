/*
 * Abstract base for craftable items kept as ScriptableObject assets, with designer-set static data
 * kept apart from mutable runtime data. Each subclass owns both objects and exposes them through
 * the two abstract properties. InitializeWithDefaultData has the subclass build fresh runtime data
 * and then seeds it from the static data. The level-based cost getters read the static cost lists
 * at Level - 1. Once registered, the item also serves as an I2 Localization parameter source and
 * answers the ITEM_NAME parameter with its own name.
 */
using I2.Loc;
using RG.Core;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public abstract class IItem : RGScriptableObject, ILocalizationParamsManager
    {
        [SerializeField]
        protected SaveEvent _saveEvent;
        /// <summary>
        /// The one parameter name GetParameterValue answers; any other name gets null.
        /// </summary>
        protected const string ITEM_NAME = "ITEM_NAME";

        public abstract IItemStaticData BaseStaticData
        {
            get;
        }

        public abstract IItemRuntimeData BaseRuntimeData
        {
            get;
        }

        public virtual void InitializeWithDefaultData()
        {
            // The runtime object is replaced here, so all earlier runtime state, including the
            // lock and expedition flags, falls back to the new object's defaults.
            CreateNewRuntimeData();

            BaseRuntimeData.Level = BaseStaticData.Level;
            // Availability is copied for every item type except ConsumableRemedium, whose runtime
            // availability keeps the fresh object's default of false.
            if (!(this is ConsumableRemedium))
            {
                BaseRuntimeData.IsAvailable = BaseStaticData.IsAvailable;
            }
        }

        public abstract void CreateNewRuntimeData();

        public CraftingOperation GetCreateCost()
        {
            return BaseStaticData.CreateCost;
        }

        public abstract bool IsUpgradable();

        public CraftingOperation GetUpgradeCostForCurrentLevel()
        {
            // Cost lists are indexed by level minus one: a level 1 item reads entry 0 and a level
            // 3 item reads entry 2.
            return BaseStaticData.UpgradeCosts[BaseRuntimeData.Level - 1];
        }

        public CraftingOperation GetRecyclingCostForCurrentLevel()
        {
            return BaseStaticData.RecyclingCosts[BaseRuntimeData.Level - 1];
        }

        public abstract void Upgrade();

        public abstract void Downgrade();

        public abstract void Use();

        public bool IsMaxLevel()
        {
            return BaseRuntimeData.Level == BaseStaticData.MaxLevel;
        }

        public abstract void Remove();

        public abstract void Add();

        public virtual void Lock()
        {
            BaseRuntimeData.Lock = true;
        }

        public virtual void Unlock()
        {
            BaseRuntimeData.Lock = false;
        }

        public virtual bool IsLockable()
        {
            // An item can be locked only while it is not already locked.
            return !BaseRuntimeData.Lock;
        }

        public virtual bool IsDamaged()
        {
            return false;
        }

        public void RegisterToI2Loc()
        {
            // The item is added only once. Relocalizing everything afterwards lets text already on
            // screen pick up the item-name parameter; a repeated call does nothing.
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        public void UnregisterFromI2Loc()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        public string GetParameterValue(string param)
        {
            if (param == ITEM_NAME)
            {
                return (string)BaseStaticData.Name;
            }

            return null;
        }
    }
}
