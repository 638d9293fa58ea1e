using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Class to filter all incoming value change actions into single one which disables all of them excepts one which is clicked. Implements IToggleValueChanged to comply with Toggle usage.
    /// </summary>
    public class KnobToggle : ToggleController
    {
        [SerializeField] private KnobController _knobController;

        [SerializeField] private GoalsGlowController _goalsGlowController;

        [SerializeField] private Slider _slider;

        [SerializeField] private int _knobIndex;


        public override void OnToggleValueChangedAction(bool toggleValue)
        {
            // Only the toggle being switched on acts. The toggles switched off by the group raise
            // false and are ignored.
            if (toggleValue == true)
            {
                if (_goalsGlowController != null)
                {
                    _goalsGlowController.Hide();
                }

                _knobController.OnStarlogButtonPressed(_knobIndex);
                // Resets the content slider so the new panel opens at its start.
                _slider.value = 0;
            }
        }
    }
}
