using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RG.Lanterix.Common;

namespace RG.Lanterix.Survival
{
    public class StarlogView : WindowView, IRefreshInteractable
    {
        private const float WAIT_TIME_BEFORE_OPEN_ON_NEW_DAY = 0.05f; //The time between the day fade out and the starlog open. Used in EndGameSequence/StartNextDay method
        private const float WAIT_TIME_BEFORE_OPEN_ON_FIRST_DAY = 1f; //The time between the day fade out and the starlog open on the first day. Used in EndGameSequence/StartNextDay method

        [SerializeField] private EndGameData _endGameData = default;

        /// <summary>
        /// Everyday shows new content. in a day the player must handle how to use a given ammount of resources and what effects it has financially.  is for the starlog.
        /// The day info changer is in the top corner of the starlog and it shows the next day or previous day.
        /// It even may decrease the day by 1 by clicking on thr < arrow for example there could be a day 0.  
        /// </summary>
        [SerializeField][Tooltip("Reference for Day Info Controller.")] DayInfoController _dayInfoController; //Game day counter currently staring at 1

        /// <summary>
        /// Report Panel, displays information on things that happened every day in the space station.
        /// </summary>
        [SerializeField][Tooltip("Reference for ReportPanelController.")] private ReportPanelController _reportPanelController; //Holds data for Report Section of Starlog system.
        
        /// <summary>
        /// The Stats Panel is where the player see this progress in the game, he'll see the current ship's stats. 
        /// Here the player will see the amount of money he made and the amount he borrowed from the bank. 
        /// This panel also displays stats on ship condition, like its hull and shields etc.
        /// </summary>
        [SerializeField][Tooltip("Reference for StatsPanelController.")] private StatsPanelController _statsPanelController; //Holds data for Stats Section of Starlog system.

        /// <summary>
        /// This is where the player manages his goals which are part of the gameplay.
        /// </summary>
        [SerializeField][Tooltip("Reference for GoalsPanelController.")] private GoalsPanelController _goalsPanelController;

        /// <summary>
        /// This is where the player can learn more about the state of the crew. 
        /// This puts one crew member at the forefront along with some information about the crew member at the bottom.
        /// </summary>
        [SerializeField] [Tooltip("Reference for GoalsPanelController.")] private CrewPanelController _crewPanelController;

        /// <summary>
        /// The content update Slider in starlog.
        /// </summary>
        [SerializeField] private Slider _contentSlider = default;

        [SerializeField] GameObject _yellowLightEvent = default; //Yellow light position for Starlog opening

        [SerializeField] GameObject _greenLightEvent = default; //Green light position for Starlog opening

        /// <summary>
        /// The scriptable object used in the scene that keeps  all the info for healt, shield, day, morale etc.
        /// </summary>
        [SerializeField] SurvivalData _survivalData = default;

        [SerializeField][Tooltip("Button reference for object that will close the Starlog")] Button _closeViewButton = default; //Button used to close Starlog window

        [SerializeField]
        List<SetScrollRectPosition> _setScrollRectPositions = new List<SetScrollRectPosition>();


        /// <summary>
        /// Use this to close Starlog window. UI to be interacted with to close viewable canvas window
        /// </summary>
        public void OnCloseWindowButton()
        {
            // Closing marks the starlog as read, which turns the lamp green for listeners reading
            // StarlogOpened.
            _survivalData.StarlogOpened = true;
            Hide(true);
            FinishWindowClose();
        }

        /// <summary>
        /// Prepares cleared view with current time and place values. Use responsibly since it destroys all items in list of content content holder.
        /// </summary>
        public void PrepareStarlogView()
        {
            // Unread again for the new day, and all report pages are destroyed before the new
            // day's content is added.
            _survivalData.StarlogOpened = false;

            _reportPanelController.ClearContents();

            _contentSlider.value = 0;
        }

        public void UpdateDayCounter()
        {
            _dayInfoController.UpdateDayCounter();
        }

        public void UpdateStatsAndGoalsLaye()
        {
            _statsPanelController.UpdateStatsDisplay();
            _goalsPanelController.UpdateGoalsPanel();
            _crewPanelController.UpdateCrewPanel();
        }

        public void SetNewDayTexts()
        {
            _dayInfoController.SetDayTextToCurrentDay();
        }

        /// <summary>
        /// Invokes after new day event. Starts Starlog Coroutine, if conditions are met.
        /// </summary>
        public void OnDayStarted()
        {
            if (EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame == false)
            {
                // Runs on EndGameManager's MonoBehaviour, so the delay still runs while this view
                // is inactive.
                EndGameManager.Instance.StartCoroutine(ShowStarlog(WAIT_TIME_BEFORE_OPEN_ON_NEW_DAY));
            }
            else
            {
                // When the game is ending the starlog is not opened, and raycast catching is
                // switched off.
                GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(false);
            }
        }

        public IEnumerator ShowStarlog(float delay)
        {
            yield return new WaitForSeconds(delay);
            Show();
        }

        private void FinishWindowClose()
        {
            // The end-game scene loads only after the starlog is closed, so the player sees the
            // final report first.
            if (_endGameData.RuntimeData.ShouldEndGame == true)
            {
                Singleton<HandCursor>.Instance.DisablePanels();
                EndGameManager.Instance.LoadEndGameScene();
            }

            _contentSlider.value = 0;
        }

        protected override void OnClickAway()
        {
            // Clicking away behaves exactly like the close button.
            _survivalData.StarlogOpened = true;
            Hide(true);

            FinishWindowClose();
        }

        public override void OnShow()
        {
            base.OnShow();

            // Scroll position components run only while the window is shown, and OnHide disables
            // them again.
            for (int i = 0; i < _setScrollRectPositions.Count; i++)
            {
                SetScrollRectPosition setScrollRectPosition = _setScrollRectPositions[i];
                setScrollRectPosition.enabled = true;
            }
        }

        public override void OnHide()
        {
            base.OnHide();

            for (int i = 0; i < _setScrollRectPositions.Count; i++)
            {
                SetScrollRectPosition setScrollRectPosition = _setScrollRectPositions[i];
                setScrollRectPosition.enabled = false;
            }
        }

        public void RefreshInteractable()
        {
            _closeViewButton.interactable = true;

            for (int i = 0; i < _setScrollRectPositions.Count; i++)
            {
                SetScrollRectPosition setScrollRectPosition = _setScrollRectPositions[i];

                // Inactive scroll rects are skipped, since only visible panels can refresh their
                // scroll bar.
                if (setScrollRectPosition.gameObject.activeInHierarchy == false)
                {
                    continue;
                }

                setScrollRectPosition.RefreshScrollBarVisibility();
            }
        }
    }
}
