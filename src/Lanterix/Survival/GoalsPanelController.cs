/*
 * Rebuilds the Starlog goal list from GoalManager. Each update destroys the goal objects spawned
 * last time. It then instantiates one prefab for each visible goal in the active, achieved and
 * failed lists, in that order, and tags each with its status. The captain's personal goal is
 * parented under the personal-goal transform and every other goal under the current-goals one.
 * Spawned objects are tracked in a list so the next update can remove them.
 */
using System.Collections.Generic;
using RG.Lanterix.Common;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class GoalsPanelController : StarlogPanelController
    {
        [SerializeField]
        [Tooltip("Transform that will be used as parent for current goals.")]
        private Transform _currentGoals;

        [SerializeField]
        [Tooltip("Transform that will be used as parent for personal goals.")]
        private Transform _personalGoal;

        [SerializeField]
        [Tooltip("Transform that will be used as parent for all goals.")]
        private GameObject _goalPrefab;

        private List<Goal> _goalsOnList;
        private List<GameObject> _gameObjectsGoalList;
        private GoalManager _goalManager;

        private void Awake()
        {
            // The list is also created in ClearContent, so either path can run first.
            if (_gameObjectsGoalList == null)
            {
                _gameObjectsGoalList = new List<GameObject>();
            }

            _goalManager = GoalManager.Instance;
            UpdateGoalsPanel();
        }

        public void UpdateGoalsPanel()
        {
            // Reads the singleton again when the cached reference is null, for example when this
            // method runs before Awake.
            if (_goalManager == null)
            {
                _goalManager = GoalManager.Instance;
            }

            ClearContent();

            AddGoalList(_goalManager.ActiveGoals, SetGoalView.EGoalStatus.IN_PROGRESS);
            AddGoalList(_goalManager.AchievedGoals, SetGoalView.EGoalStatus.FINISHED);
            AddGoalList(_goalManager.FailedGoals, SetGoalView.EGoalStatus.FAILED);
        }

        private void ClearContent()
        {
            if (_gameObjectsGoalList == null)
            {
                _gameObjectsGoalList = new List<GameObject>();
            }

            // Destroy only schedules removal for the end of the frame. Clearing the list
            // afterwards drops the stale references.
            for (int i = _gameObjectsGoalList.Count - 1; i >= 0; i--)
            {
                Destroy(_gameObjectsGoalList[i]);
            }

            _gameObjectsGoalList.Clear();
        }

        private void AddGoalList(List<Goal> goals, SetGoalView.EGoalStatus status)
        {
            for (int i = 0; i < goals.Count; i++)
            {
                Goal goal = goals[i];
                if (!goal.IsVisible)
                {
                    continue;
                }

                Transform goalTransform;
                
                // Matched by reference, so only the exact goal object held by the captain's static
                // data goes to the personal slot.
                if (ReferenceEquals(goal, CharacterManager.Instance.GetCharacterList().GetCaptain().StaticData.PersonalGoal))
                {
                    goalTransform = _personalGoal;
                }
                else
                {
                    goalTransform = _currentGoals;
                }

                GameObject goalGameObject = Instantiate(_goalPrefab);
                _gameObjectsGoalList.Add(goalGameObject);
                // worldPositionStays is false so the prefab keeps its local layout under the new
                // parent. The scale is then forced to 1.
                goalGameObject.transform.SetParent(goalTransform, false);
                goalGameObject.transform.localScale = new Vector3(1, 1, 1);

                SetGoalView setGoalView = goalGameObject.GetComponent<SetGoalView>();

                if (goal)
                {
                    string goalName = goal.Name;
                    // Goals with a stat show its value in parentheses. For example, a goal named
                    // "Survive" with StatValue 3 becomes "Survive (3)".
                    goalName += goal.Stat != null ? $" ({goal.Stat.StatValue})" : string.Empty;
                    setGoalView.SetGoalViewData(status, goalName);
                }
            }
        }
    }
}
