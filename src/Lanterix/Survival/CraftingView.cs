/*
 * Crafting window that shows one of two panels, depending on whether crafting is repaired. It
 * provides the end-of-day hooks CraftingManager registers: RepairCrafting for the damaged panel
 * and ResetCraftingView for the repaired one. The close button and clicking away both go through
 * HideCrafting.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingView : WindowView
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private RepairedCraftingPanelController _repairedCraftingPanelController;
        [SerializeField] private DamagedCraftingPanelController _damagedCraftingPanelController;
        [SerializeField] private CraftingSystemView _craftingSystemView;

        public override void OnShow()
        {
            if ( _craftingData.RuntimeData.IsRepaired )
            {
                _repairedCraftingPanelController.gameObject.SetActive( true );
                _damagedCraftingPanelController.gameObject.SetActive( false );
                _repairedCraftingPanelController.Show();
            }
            else
            {
                _repairedCraftingPanelController.gameObject.SetActive( false );
                _damagedCraftingPanelController.gameObject.SetActive( true );
                _damagedCraftingPanelController.Show();
            }
        }

        public void ResetCraftingView()
        {
            if ( _craftingData.RuntimeData.IsRepaired && _craftingData.RuntimeData.IsActive )
            {
                // Resets the repaired panel only when crafting is both repaired and active.
                _repairedCraftingPanelController.ResetPanel( false );
            }
        }

        public void RepairCrafting()
        {
            // Calls Repair only while ShouldReactivate is set and IsRepaired is not.
            if ( _craftingData.RuntimeData.ShouldReactivate && !_craftingData.RuntimeData.IsRepaired )
            {
                _damagedCraftingPanelController.Repair();
            }
        }

        ///////////////////////////////
        // Main Paper Close button
        public void OnCloseButtonPressed()
        {
            HideCrafting();
        }

        protected override void OnClickAway()
        {
            HideCrafting();
        }

        ///////////////////////////////
        // Private function that deals with main close method.
        private void HideCrafting()
        {
            // Hides the window first, then resets the repaired panel only when no plan exists, so
            // the panel is left unchanged while an action is planned.
            Hide( true );

            if ( _craftingData.RuntimeData.IsRepaired && _craftingData.RuntimeData.IsActive && !_craftingData.RuntimeData.IsPlanned )
            {
                _repairedCraftingPanelController.ResetPanel( false );
            }
        }
    }
}
