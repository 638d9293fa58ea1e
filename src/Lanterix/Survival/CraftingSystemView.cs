/*
 * Presents crafting to the shared SystemView display. It is always visible, reads its level and
 * maximum level from CraftingData, and derives its lamp colour from the runtime flags and the
 * end-game state.
 */
namespace RG.Lanterix.Survival
{
    public class CraftingSystemView : SystemView
    {
        [UnityEngine.SerializeField]
        private CraftingData _craftingData;

        public override bool Visible
        {
            get { return true; }
        }

        public override int SystemLevel
        {
            get { return _craftingData.RuntimeData.CraftingLevel; }
        }

        public override int MaxSystemLevel
        {
            get { return _craftingData.StaticData.MaxLevel; }
        }

        public override Lamps.ELampState GetLampState
        {
            get
            {
                // Red takes precedence whenever crafting is inactive or the game should end,
                // before planned or ongoing state is checked.
                if ( !_craftingData.RuntimeData.IsActive || EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame )
                {
                    return Lamps.ELampState.RED;
                }

                if ( _craftingData.RuntimeData.IsActive && !_craftingData.RuntimeData.IsPlanned && !_craftingData.RuntimeData.IsOngoing )
                {
                    // Active with nothing planned or ongoing gives yellow, blinking when
                    // IsFocusedByDesign is set.
                    if ( _craftingData.IsFocusedByDesign )
                    {
                        return Lamps.ELampState.YELLOW_BLINKING;
                    }

                    return Lamps.ELampState.YELLOW;
                }

                if ( _craftingData.RuntimeData.IsOngoing || _craftingData.RuntimeData.IsPlanned )
                {
                    // Planned and ongoing both show green, so the lamp does not tell them apart.
                    return Lamps.ELampState.GREEN;
                }

                UnityEngine.Debug.LogError( "We've not set correct lamp state for Crafting System. Fall back to RED lamp color." );

                return Lamps.ELampState.RED;
            }
        }
    }
}
