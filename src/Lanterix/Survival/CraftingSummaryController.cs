/*
 * Fills the crafting summary paper with the action's icon, a row of time icons sized from a day
 * range, and up to _resources.Length resource slots. SetActivationContent shows the static
 * activation cost with a fixed 1 to 1 day range. SetContent picks the planned or ongoing action
 * from CraftingData and looks up its cost by action type. It throws UnityException when there is
 * no action data, no item or system, or no cost. Time icons are pooled in _currentTimesIcons and
 * reused across both calls.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class CraftingSummaryController : MonoBehaviour
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private LengthsRanges _lengthsRanges;
        [SerializeField] private PlayerResources _playerResources;

        [SerializeField] private Image _itemIcon;
        [SerializeField] private Sprite _timeIcon;
        [SerializeField] private GameObject _timeIconPrefab;
        [SerializeField] private Transform _timeHolder;
        [SerializeField] private SummarySlotController[] _resources;

        /// <summary>
        /// Pool of time icons; it grows on demand and never shrinks, and surplus entries are
        /// hidden.
        /// </summary>
        private List<Image> _currentTimesIcons = new List<Image>();

        // The interface method that is invoked when we activate the summary UI
        public void SetActivationContent()
        {
            SetIcons( _currentTimesIcons, _timeHolder, _timeIcon, _lengthsRanges.GetAmountOfLengthsIconsForRange( 1, 1 ) );

            for ( var i = 0; i < _resources.Length; i++ )
            {
                // Slots beyond RequiredResources, or whose required amount is zero or less, are
                // hidden.
                if ( i < _craftingData.StaticData.RequiredResources.Length )
                {
                    if ( _craftingData.StaticData.RequiredResources[i].Amount > 0 )
                    {
                        _resources[i].SetActive( true );
                        // The text shows the required amount first and then the player's current
                        // value, so needing 5 while owning 3 shows "5/3".
                        _resources[i].SetTextAndIcon( _craftingData.StaticData.RequiredResources[i].Resource.Icon, string.Format( "{0}/{1}", _craftingData.StaticData.RequiredResources[i].Amount, _playerResources.GetResourceValue( _craftingData.StaticData.RequiredResources[i].Resource ) ) );
                    }
                    else
                    {
                        _resources[i].SetActive( false );
                    }

                }
                else
                {
                    _resources[i].SetActive( false );
                }
            }
        }

        // Instantiates time icons and sets icon.
        private void SetIcons( List<Image> currentIcons, Transform parent, Sprite newSprite, int amount )
        {
            // Example: a pool of 2 with amount 4 reuses both icons and instantiates 2 more under
            // parent; a later call with amount 1 keeps the first visible and hides the other 3.
            // New icons always come from _timeIconPrefab, whatever list and parent are passed.
            for ( var i = 0; i < amount; i++ )
            {
                Image icon;
                if ( currentIcons.Count <= i )
                {
                    icon = Instantiate( _timeIconPrefab, parent, false ).GetComponent<Image>();
                    currentIcons.Add( icon );
                }
                else
                {
                    icon = currentIcons[i];
                    icon.gameObject.SetActive( true );
                }

                icon.sprite = newSprite;
            }

            if ( currentIcons.Count > amount )
            {
                for ( var i = amount; i < currentIcons.Count; i++ )
                {
                    currentIcons[i].gameObject.SetActive( false );
                }
            }
        }

        // Routes crafting logic to be showed in crafting interface
        public void SetContent( bool temporaryCard = false )
        {
            // The assigned info routing
            OngoingCraftingActionData craftingActionData = null;
            // With temporaryCard set, the planned data is used even when IsPlanned is false;
            // otherwise planned wins over ongoing.
            if ( _craftingData.RuntimeData.IsPlanned || temporaryCard )
            {
                craftingActionData = _craftingData.RuntimeData.PlannedCraftingActionData;
            }
            else if ( _craftingData.RuntimeData.IsOngoing )
            {
                craftingActionData = _craftingData.RuntimeData.OngoingCraftingActionData;
            }

            if ( craftingActionData == null )
            {
                throw new UnityEngine.UnityException( "Current crafting data is null but SetContent() method was invoked! That's an error," );
            }

            if ( craftingActionData.Item == null && craftingActionData.System == null )
            {
                throw new UnityEngine.UnityException( "Both System and Item are null so there is nothing to set in SetContent() for summary paper." );
            }

            // Setting crafting information
            CraftingOperation craftingOperation = null;
            // The item's journal icon takes precedence; the system's icon is used only when there
            // is no item.
            if ( craftingActionData.Item != null )
            {
                _itemIcon.sprite = craftingActionData.Item.BaseStaticData.IconJournal;
            }
            else if ( craftingActionData.System != null )
            {
                _itemIcon.sprite = craftingActionData.System.Icon;
            }

            switch ( craftingActionData.PlannedCraftingAction )
            {
                case EPlannedCraftingAction.CRAFT:
                    // CRAFT and RECYCLE call the item directly, so these actions must carry an
                    // Item.
                    craftingOperation = craftingActionData.Item.GetCreateCost();
                    break;
                case EPlannedCraftingAction.RECYCLE:
                    craftingOperation = craftingActionData.Item.GetRecyclingCostForCurrentLevel();
                    break;
                case EPlannedCraftingAction.REPAIR:
                    // A REPAIR target that is not an Item leaves the cost null, which triggers the
                    // exception below.
                    var item = craftingActionData.Item as Item;
                    if ( item != null )
                    {
                        craftingOperation = item.GetRepairCostsForCurrentLevel();
                    }
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    if ( craftingActionData.Item != null )
                    {
                        craftingOperation = craftingActionData.Item.GetUpgradeCostForCurrentLevel();
                    }
                    else if ( craftingActionData.System != null )
                    {
                        craftingOperation = craftingActionData.System.GetUpgradeCostForCurrentLevel();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if ( craftingOperation == null )
            {
                throw new UnityException( "We're trying to set crafting operation information but craftingOperation is null." );
            }

            // The icon count comes from LengthsRanges for the cost's MinDays to MaxDays range.
            SetIcons( _currentTimesIcons, _timeHolder, _timeIcon, _lengthsRanges.GetAmountOfLengthsIconsForRange( craftingOperation.MinDays, craftingOperation.MaxDays ) );

            for ( var i = 0; i < _resources.Length; i++ )
            {
                if ( i < craftingOperation.Resources.Count )
                {
                    // A null entry in the cost's resource list throws with its index.
                    if ( craftingOperation.Resources[i] == null )
                    {
                        throw new UnityException( "There is no resource on specified index when setting CraftingSummaryController. Index: " + i );
                    }
                    if ( craftingOperation.Resources[i].Amount <= 0 )
                    {
                        _resources[i].SetActive( false );
                    }
                    else
                    {
                        _resources[i].SetActive( true );

                        if ( craftingActionData.PlannedCraftingAction == EPlannedCraftingAction.RECYCLE )
                        {
                            // A recycle yields resources, so the amount is shown as a gain, for
                            // example "+ 4 ".
                            _resources[i].SetTextAndIcon( craftingOperation.Resources[i].Resource.Icon, string.Format( "+ {0} ", craftingOperation.Resources[i].Amount ) );
                        }
                        else
                        {
                            // While an action is ongoing, its cost has already been subtracted, so
                            // the line shows the full amount twice, as in "5/5". Otherwise the
                            // player's stock is clamped to the range 0 to Amount: owning 7 of 5
                            // shows "5/5", and owning 2 shows "2/5".
                            var currentResource = _craftingData.RuntimeData.IsOngoing
                            ? craftingOperation.Resources[i].Amount
                            : Mathf.Clamp( _playerResources.GetResourceValue( craftingOperation.Resources[i].Resource ), 0, craftingOperation.Resources[i].Amount );

                            _resources[i].SetTextAndIcon( craftingOperation.Resources[i].Resource.Icon, string.Format( "{0}/{1}", currentResource, craftingOperation.Resources[i].Amount ) );
                        }
                    }
                }
                else
                {
                    _resources[i].SetActive( false );
                }
            }
        }

        /// <summary>
        /// One resource row of the summary, set in the inspector as an element of _resources;
        /// SetActive toggles the whole slot object.
        /// </summary>
        [Serializable]
        public class SummarySlotController
        {
            [SerializeField] private Transform _slotTransform;
            [SerializeField] private Image _icon;
            [SerializeField] private TextMeshProUGUI _text;

            public void SetText( string text )
            {
                _text.text = text;
            }

            public void SetTextAndIcon( Sprite icon, string text )
            {
                _icon.sprite = icon;
                _text.text = text;
            }

            public void SetActive( bool active )
            {
                _slotTransform.gameObject.SetActive( active );
            }
        }
    }
}
