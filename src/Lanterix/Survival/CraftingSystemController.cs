using I2.Loc;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Implementation for Ship Systems crafting elements part of Main Paper
    /// (this paper that holds Crafting Operation Type; Craft; Repair; Recycle; Upgrade).
    /// </summary>
    public class CraftingSystemController : CraftingCraftableController
    {
        [SerializeField] GameObject _systemLabel;
        [SerializeField] ShipSystem _shipSystem;
        [SerializeField] LocalizedString _onExpeditionTerm;
        [SerializeField] ExpeditionData _expeditionData;
        [SerializeField] bool _ignoreSystemLevel;

	    /// <summary>
	    /// Cleared while IsOn is set from code, so SetCraftingElement ignores that change.
	    /// </summary>
	    private bool _invokeOnValueChange = true;

	    public override void SetIsOnWithoutInvokingOnValueChange( bool isOn )
	    {
		    _invokeOnValueChange = false;
		    IsOn = isOn;
		    _invokeOnValueChange = true;
		}

	    protected override Sprite SetSprite()
        {
            _systemLabel.SetActive( true );
            return _shipSystem.Icon;
        }

        /// <summary>
        /// The system entry is visible only for upgrades of a system that is upgradable and
        /// available; expedition and suit systems are hidden while an expedition is ongoing or
        /// planned, or has no planet deck.
        /// </summary>
        protected override void OnShow( OngoingCraftingActionData plannedCraftingAction )
        {
	        // Check for upgrade ONLY, otherwise don't show.
	        if ( plannedCraftingAction.PlannedCraftingAction != EPlannedCraftingAction.UPGRADE ||
	             !_shipSystem.IsUpgradable ||
	             !_shipSystem.IsAvailable ||
	             ( ( _shipSystem is ExpeditionData || _shipSystem is SuitData ) && ( _expeditionData.RuntimeData.IsOngoing || _expeditionData.RuntimeData.IsPlanned || _expeditionData.RuntimeData.CurrentPlanetDeck == null ) ) )
	        {
		        gameObject.SetActive( false );
		        return;
	        }

	        var upgradeCost = _shipSystem.GetUpgradeCostForCurrentLevel();
	        if ( upgradeCost != null )
	        {
		        // Check if the current system level matches the one that is required
		        var show = ( CraftingData.SystemLevel >= upgradeCost.RequiredSystemLevel ) && ( !upgradeCost.AvailableOnlyOnRequiredSystemLevel || CraftingData.SystemLevel == upgradeCost.RequiredSystemLevel );
		        // With _ignoreSystemLevel the entry is shown anyway; if the level is not met it is
		        // disabled below, with the needed level as the reason.
		        gameObject.SetActive( show || _ignoreSystemLevel );

		        if ( show || _ignoreSystemLevel )
		        {
			        if ( !_shipSystem.AvailableInCraftingDuringExpedition && _expeditionData.RuntimeData.IsOngoing )
			        {
				        Togglable = false;
				        DisabledReason = _onExpeditionTerm;
			        }
			        else
			        {
				        if ( !show )
				        {
					        _systemLabel.SetActive( false );
					        Togglable = false;
					        // Locked-level case: the reason shows the level term followed by the
					        // required level.
					        DisabledReason = string.Format( "{0} {1}", LevelTerm, upgradeCost.RequiredSystemLevel );
				        }
				        else if ( AvailableResources.CanLockForCraftingUI( upgradeCost.Resources ) )
				        {
					        _systemLabel.SetActive( true );
					        Togglable = true;
				        }
				        else
				        {
					        _systemLabel.SetActive( false );
					        Togglable = false;
					        DisabledReason = NoResourcesTerm;
				        }
			        }
		        }
	        }
        }

        public override void SetCraftingElement( bool isOn )
        {
	        if ( !_invokeOnValueChange )
	        {
		        return;
	        }

	        if ( isOn )
            {
                // Turning this toggle off clears the selected system.
                CraftingContentPanelController.SetSystemForCraftingAction( _shipSystem );
            }
            else
            {
                CraftingContentPanelController.SetSystemForCraftingAction( null );
            }
        }
    }
}
