/*
 * Shows the event computer as a display whose window opens only once the starlog was opened on the
 * first day, and drives its lamp from survival and end-game state. The lamp state is computed once
 * in Awake and again on every lamps update raised by the listener list. OnDestroy removes that
 * subscription, so a destroyed controller is no longer called.
 */
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Survival {
    public class EventComputerController : DisplayView
    {
        [SerializeField] private SurvivalData _survivalData;

        [SerializeField] private SystemView.Lamps _lamps;

        [SerializeField] private SystemView.Lamps.ELampState _lampState;

        [SerializeField] private ComputerLampsListenerList _computerLampsListenerList;

        private void Awake()
        {
            _computerLampsListenerList.RegisterOnLampsUpdate(UpdateLampColor);
            UpdateLampColor();
        }

        private void OnDestroy()
        {
            _computerLampsListenerList.UnregisterOnLampsUpdate(UpdateLampColor);
        }

        public override void ShowWindowView()
        {
            if (!_survivalData.StarlogOpenedOnFirstDay)
            {
                return;
            }

            base.ShowWindowView();
        }

        /// <summary>
        /// Checks run in priority order: a pending end game gives red, then a resolved daily event
        /// gives green, then an unopened starlog gives red, and otherwise the event is open and
        /// unresolved, which gives yellow blinking. Example: ShouldEndGame false,
        /// DailyEventResolved false and the starlog opened gives yellow blinking.
        /// </summary>
        public void UpdateLampColor()
        {
            if (EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame)
            {
                _lampState = SystemView.Lamps.ELampState.RED;
            }
            else if (_survivalData.DailyEventResolved)
            {
                _lampState = SystemView.Lamps.ELampState.GREEN;
            }
            else if (!_survivalData.StarlogOpenedOnFirstDay)
            {
                _lampState = SystemView.Lamps.ELampState.RED;
            }
            else if (!_survivalData.DailyEventResolved)
            {
                _lampState = SystemView.Lamps.ELampState.YELLOW_BLINKING;
            }

            _lamps.SetLampBasedOnState(_lampState);
        }
    }
}
