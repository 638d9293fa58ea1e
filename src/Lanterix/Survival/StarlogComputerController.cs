using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// This component determines the state of Lamps in game.
    /// </summary>
    public class StarlogComputerController : DisplayView
    {
        /// <summary>
        /// The lamp reflects _survivalData.StarlogOpened only: blinking yellow while the starlog
        /// has not been opened, green once it has.
        /// </summary>
        [SerializeField] private SurvivalData _survivalData = default; //reference to survival data
        [SerializeField] private SystemView.Lamps _lamps = default; //reference to Lamps index.
        [SerializeField] private SystemView.Lamps.ELampState _lampState = default; //Current state of the lamp  - yellow or green or other case also red!
        [SerializeField] private ComputerLampsListenerList _computerLampsListenerList = default;

        private void Awake()
        {
            // Registers for later lamp updates, then applies the state once so the lamp is right
            // from the first frame.
            _computerLampsListenerList.RegisterOnLampsUpdate(UpdateLampColor);
            UpdateLampColor();
        }

        private void OnDestroy()
        {
            _computerLampsListenerList.UnregisterOnLampsUpdate(UpdateLampColor);
        }

        /// <summary>
        /// Use to turn off or on the computes lamp.
        /// </summary>
        public void UpdateLampColor()
        {
            if (_survivalData.StarlogOpened == false)
            {
                _lampState = SystemView.Lamps.ELampState.YELLOW_BLINKING;
            }
            else if (_survivalData.StarlogOpened == true)
            {
                _lampState = SystemView.Lamps.ELampState.GREEN;
            }

            _lamps.SetLampBasedOnState(_lampState);
        }

        public override void ShowWindowView()
        {

            if (_windowView == null)
            {
                return;
            }

            // Does not open while the pointer is over another UI object, so a click on UI does not
            // also open the starlog.
            if (Singleton<HandCursor>.Instance.IsPointerOverGameObject() == false)
            {
                _windowView.Show();
            }
        }
    }
}
