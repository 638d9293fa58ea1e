/*
 * Keeps the scene's goals in active, achieved and failed lists, plus a queue of the active goals
 * sorted by priority. A fresh start seeds the active list from the captain's personal goal and the
 * current mission's unachieved goals. After a load, Deserialize rebuilds every list from saved IDs
 * instead. At each end of day, every queued goal's ExecuteStart runs, and the gate for update
 * messages is reopened. A visible goal change starts the glow and, after day one, raises an
 * on-screen update message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RG.Core;
using RG.Core.SaveSystem;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.Survival;
using I2.Loc;

namespace RG.Lanterix.Common
{
    public class GoalManager : MonoBehaviour, ISaveable
    {
        [SerializeField]
        private SaveEvent _saveEvent;

        /// <summary>
        /// Value that _shouldShowUpdate is reset to at every end-of-day evaluation. When false,
        /// adding or removing goals stays silent after the first evaluation.
        /// </summary>
        [SerializeField]
        private bool _shouldShowUpdateIntial = true;
        /// <summary>
        /// When true, a visible goal change glows and announces only while the captain is alive.
        /// </summary>
        [SerializeField]
        private bool _checkIsCaptainAlive = true;

        /// <summary>
        /// The first Awake claims this. Only the claiming object registers for the end-of-day and
        /// save events.
        /// </summary>
        private static GoalManager _instance;

        [SerializeField]
        private MissionManagerData _missionManagerData;
        [SerializeField]
        private GoalsGlowController _goalsGlowController;
        [SerializeField]
        private SurvivalData _survivalData;

        /// <summary>
        /// Set by Deserialize and read once in Start, so a save must be applied before Start runs
        /// to stop the fresh seeding.
        /// </summary>
        private bool _isLoadedFromSave;
        /// <summary>
        /// Gate for add/remove messages. It is closed by the first visible add or removal that
        /// actually shows, and reopened each evaluation.
        /// </summary>
        private bool _shouldShowUpdate = true;
        /// <summary>
        /// Written into the save and, for SaveVersion above 1, restored from it.
        /// </summary>
        protected bool _shouldGlow;

        /// <summary>
        /// Set only in Start's fresh branch. After a load it stays null, so CheckPersonalGoal does
        /// nothing.
        /// </summary>
        private Goal _personalGoal;

        /// <summary>
        /// Holds the same goals as _activeGoals, sorted by descending Priority. It is null until
        /// Start, Deserialize or ResetData creates it.
        /// </summary>
        private List<Goal> _goalQueue;

        /// <summary>
        /// Running source of Order values for newly added active goals. It is saved and restored,
        /// and ResetData keeps it.
        /// </summary>
        private int _counter;

        [SerializeField]
        private EndOfDayListenerList _endOfDay = default; // Reference the end of day event in order to run each goals start event.
        [SerializeField]
        private List<Goal> _activeGoals;
        [SerializeField]
        private List<Goal> _achievedGoals;
        [SerializeField]
        private List<Goal> _failedGoals;

        [SerializeField]
        private GoalsUpdateLocalization _goalsUpdateLocalization = default;

        private const string GOAL_MANAGER_SAVE_ID = "MB_GoalManager";

        #region Singleton

        public static GoalManager Instance
        {
            get
            {
                // Unity's overloaded null check is also true for a destroyed manager, which
                // triggers a fresh scene search.
                if (_instance == null)
                {
                    FindInstanceInScene();
                }
                return _instance;
            }
        }

        private static void FindInstanceInScene()
        {
            // If no manager exists, this logs an error and Instance returns null.
            _instance = FindObjectOfType<GoalManager>();
            if (_instance == null)
            {
                Debug.LogError("No GoalManager in scene!");
            }
        }

        #endregion

        #region Properities

        public List<Goal> ActiveGoals
        {
            get { return _activeGoals; }
        }

        public List<Goal> AchievedGoals
        {
            get { return _achievedGoals; }
        }

        public List<Goal> FailedGoals
        {
            get { return _failedGoals; }
        }

        #endregion  // Properities.

        #region MonoBehaviour functions

        private void Awake()
        {
            // A second manager keeps its lists but never claims the instance. It therefore never
            // registers for the end-of-day or save events.
            if (_instance == null)
            {
                _instance = this;
            }
        }

        private void OnEnable()
        {
            if (_instance == this)
            {
                // EvaluteGoals is hooked under the name Goals. OnDestroy removes it under the same
                // name.
                _endOfDay.RegisterOnEndOfDay(EvaluteGoals, "Goals", 20, this, false);
                Register();
            }
        }

        private void Start()
        {
            if (!_isLoadedFromSave)
            {
                _goalQueue = new List<Goal>();
                // The captain's personal goal is numbered here and numbered again inside
                // AddActiveGoal. From a counter of 0, this gives Order 0, then Order 1, and leaves
                // the counter at 2.
                Goal personalGoal = CharacterManager.Instance.GetCharacterList().GetCaptain().StaticData.PersonalGoal;
                personalGoal.Order = _counter++;
                // Goes through _instance, so the goals land on whichever manager holds the
                // instance.
                _instance.AddActiveGoal(personalGoal);
                _personalGoal = personalGoal;

                foreach (var goal in _missionManagerData.CurrentMission.Goals)
                {
                    Goal missionGoal = goal.Goal;
                    // Mission goals already marked achieved are not reactivated.
                    if (missionGoal.IsAchieved == false)
                    {
                        _instance.AddActiveGoal(missionGoal);
                    }
                }

                foreach (Goal goal in _missionManagerData.CurrentMission.AdditionalGoals)
                {
                    if (goal.IsAchieved == false)
                    {
                        _instance.AddActiveGoal(goal);
                    }
                }
            }
        }


        private void OnDestroy()
        {
            // Runs whether or not this object ever registered.
            Unregister();
            _endOfDay.UnregisterOnEndOfDay(EvaluteGoals, "Goals");
        }

        #endregion  // MonoBehaviour functions.

        #region Goals

        public void AddActiveGoal(Goal goal)
        {
            // A duplicate add is ignored entirely: its Order is not changed and no message is
            // shown.
            if (!_activeGoals.Contains(goal))
            {
                goal.Order = _counter++;
                _activeGoals.Add(goal);
                AddGoalToQueue(goal);
                if (goal.IsVisible)
                {
                    if (_shouldShowUpdate)
                    {
                        // If the captain check fails, the gate stays open, so a later visible
                        // change can still show.
                        if (!_checkIsCaptainAlive || CharacterManager.Instance.GetCharacterList().GetCaptain().RuntimeData.IsAlive())
                        {
                            _shouldShowUpdate = false;
                            StartGlowing();

                            // Glowing starts on any day, but the text message appears only after
                            // day one.
                            if (_survivalData.CurrentDay > 1)
                            {
                                EventManager.DisplayGoalsUpdate(_goalsUpdateLocalization.GoalUpdateTerm, null);
                            }


                        }
                    }
                }
            }
        }

        private void AddGoalToQueue(Goal goal)
        {
            _goalQueue.Add(goal);
            // The comparison g2 - g1 sorts by descending priority; priorities 5 and 2 come out as
            // 5, then 2. List.Sort is unstable, so goals with equal priority may swap places.
            _goalQueue.Sort((g1, g2) => g2.Priority - g1.Priority);
        }

        public void CheckPersonalGoal()
        {
            // Null after a load or before Start's fresh branch, in which case nothing runs.
            if (_personalGoal != null)
            {
                _personalGoal.ExecuteStart();
            }
        }

        public bool IsGoalAchieved(Goal goal)
        {
            return _achievedGoals.Contains(goal);
        }

        public bool IsGoalFailed(Goal goal)
        {
            return _failedGoals.Contains(goal);
        }

        private void EvaluteGoals()
        {
            // Reopens the gate, so one change per day can announce itself.
            _shouldShowUpdate = _shouldShowUpdateIntial;

            // Walks the queue from last to first, which means the lowest priority goes first.
            // Indexing _goalQueue with the count of _activeGoals relies on the two lists holding
            // the same goals. Going backwards keeps the unvisited indices valid if a goal drops
            // out of both lists during its own ExecuteStart.
            for (int i = _activeGoals.Count - 1; i >= 0; i--)
            {
                _goalQueue[i].ExecuteStart();
            }

            if (_goalsGlowController != null)
            {
                // Keeps the saved glow flag in step with whether the controller is currently
                // visible.
                _shouldGlow = _goalsGlowController.Visible;
            }
        }

        public void RemoveActiveGoal(Goal goal)
        {
            // Unlike AddActiveGoal, this skips the captain check. It also announces even if the
            // goal was not in the active list.
            if (goal.IsVisible)
            {
                if (_shouldShowUpdate)
                {
                    _shouldShowUpdate = false;
                    StartGlowing();

                    if (_survivalData.CurrentDay > 1)
                    {
                        EventManager.DisplayGoalsUpdate(_goalsUpdateLocalization.GoalUpdateTerm, null);
                    }
                }
            }
            // The goal is only dropped here; it is not moved to the achieved or failed lists.
            _activeGoals.Remove(goal);
            _goalQueue.Remove(goal);
        }

        public virtual void MarkGoalAsAchieved(Goal goal)
        {
            // The flag is set and the goal removed even when it was already achieved. In that case
            // no message is shown.
            goal.IsAchieved = true;

            _activeGoals.Remove(goal);
            _goalQueue.Remove(goal);

            if (!_achievedGoals.Contains(goal))
            {
                // Achieved goals are numbered from 1 in the order they arrive. The descending sort
                // puts the newest first; for example, with two already there, the new one gets 3
                // and moves to index 0.
                goal.Order = _achievedGoals.Count + 1;
                _achievedGoals.Add(goal);
                _achievedGoals.Sort((g1, g2) => g2.Order - g1.Order);
                // Not gated by _shouldShowUpdate, so every visible achievement glows and, after
                // day one, is announced with the goal's name.
                if (goal.IsVisible)
                {
                    if (!_checkIsCaptainAlive || CharacterManager.Instance.GetCharacterList().GetCaptain().RuntimeData.IsAlive())
                    {
                        StartGlowing();
                        if (_survivalData.CurrentDay > 1)
                        {
                            EventManager.DisplayGoalsUpdate(_goalsUpdateLocalization.GoalAchievedTerm, goal.Name);
                        }
                    }
                }
            }

        }

        public virtual void MarkGoalAsFailed(Goal goal)
        {
            // Unlike achieving a goal, failing one leaves IsAchieved untouched.
            _activeGoals.Remove(goal);
            _goalQueue.Remove(goal);

            if (!_failedGoals.Contains(goal))
            {
                // Numbered and sorted the same way as achieved goals, newest first.
                goal.Order = _failedGoals.Count + 1;
                _failedGoals.Add(goal);
                _failedGoals.Sort((g1, g2) => g2.Order - g1.Order);
                if (goal.IsVisible)
                {
                    if (!_checkIsCaptainAlive || CharacterManager.Instance.GetCharacterList().GetCaptain().RuntimeData.IsAlive())
                    {
                        StartGlowing();
                        if (_survivalData.CurrentDay > 1)
                        {
                            EventManager.DisplayGoalsUpdate(_goalsUpdateLocalization.GoalFailedTerm, goal.Name);
                        }
                    }
                }
            }


        }

        protected virtual void StartGlowing()
        {
            // Without a controller, _shouldGlow is also left unchanged.
            if (_goalsGlowController == null)
            {
                return;
            }
            _goalsGlowController.Show();
            _shouldGlow = true;

        }

        #endregion

        #region ISaveable

        public string Serialize()
        {
            // Goals are stored by ID with their Order, plus the counter and glow flag. List order
            // is kept, so the newest-first order of the achieved and failed lists survives a round
            // trip.
            GoalManagerWrapper goalManagerWrapper = new GoalManagerWrapper();

            goalManagerWrapper.AchievedGoals = new List<GoalWrapper>();
            goalManagerWrapper.ActiveGoals = new List<GoalWrapper>();
            goalManagerWrapper.FailedGoals = new List<GoalWrapper>();

            goalManagerWrapper.Counter = _counter;

            for (int i = 0; i < _achievedGoals.Count; i++)
            {
                GoalWrapper goalWrapper = new GoalWrapper
                {
                    Goal = _achievedGoals[i].ID,
                    Order = _achievedGoals[i].Order
                };
                goalManagerWrapper.AchievedGoals.Add(goalWrapper);
            }
            for (int i = 0; i < _activeGoals.Count; i++)
            {
                GoalWrapper goalWrapper = new GoalWrapper
                {
                    Goal = _activeGoals[i].ID,
                    Order = _activeGoals[i].Order
                };
                goalManagerWrapper.ActiveGoals.Add(goalWrapper);
            }
            for (int i = 0; i < _failedGoals.Count; i++)
            {
                GoalWrapper goalWrapper = new GoalWrapper
                {
                    Goal = _failedGoals[i].ID,
                    Order = _failedGoals[i].Order
                };
                goalManagerWrapper.FailedGoals.Add(goalWrapper);
            }

            goalManagerWrapper.ShouldGlow = _shouldGlow;

            return JsonUtility.ToJson(goalManagerWrapper);
        }

        public void Deserialize(string jsonData)
        {
            _isLoadedFromSave = true;
            GoalManagerWrapper goalManagerWrapper = JsonUtility.FromJson<GoalManagerWrapper>(jsonData);

            // The three lists are reused and cleared rather than replaced, so references held by
            // callers stay the same objects.
            _achievedGoals.Clear();
            _activeGoals.Clear();
            _failedGoals.Clear();

            _goalQueue = new List<Goal>();

            _counter = goalManagerWrapper.Counter;

            for (int i = 0; i < goalManagerWrapper.AchievedGoals.Count; i++)
            {
                GoalWrapper goalWrapper = goalManagerWrapper.AchievedGoals[i];
                // Each saved ID is resolved through the save event and cast to Goal. Saved Order
                // values are written back rather than recomputed.
                Goal goal = (Goal)_saveEvent.GetReferenceObjectByID(goalWrapper.Goal);
                goal.Order = goalWrapper.Order;
                _achievedGoals.Add(goal);

            }
            for (int i = 0; i < goalManagerWrapper.ActiveGoals.Count; i++)
            {
                GoalWrapper goalWrapper = goalManagerWrapper.ActiveGoals[i];
                Goal goal = (Goal)_saveEvent.GetReferenceObjectByID(goalWrapper.Goal);
                goal.Order = goalWrapper.Order;
                _activeGoals.Add(goal);
                // Active goals are re-sorted into the queue by priority as they are added.
                AddGoalToQueue(goal);

            }
            for (int i = 0; i < goalManagerWrapper.FailedGoals.Count; i++)
            {
                GoalWrapper goalWrapper = goalManagerWrapper.FailedGoals[i];
                Goal goal = (Goal)_saveEvent.GetReferenceObjectByID(goalWrapper.Goal);
                goal.Order = goalWrapper.Order;
                _failedGoals.Add(goal);
            }

            // Older saves carry no glow flag, so the current _shouldGlow is kept for them.
            if (_saveEvent.SaveVersion > 1)
            {
                _shouldGlow = goalManagerWrapper.ShouldGlow;
                if (_shouldGlow)
                {
                    StartGlowing();
                }
            }
        }


        #endregion

        #region Register

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }

        /// <summary>
        /// Key under which this manager's JSON is stored in the save.
        /// </summary>
        public string ID => GOAL_MANAGER_SAVE_ID;       // Unique ID in save file.

        /// <summary>
        /// Does not reset _counter. The three public lists and the goal queue are emptied.
        /// </summary>
        public void ResetData()
        {
            // The glow flag and the personal goal are left as they are.
            _achievedGoals.Clear();
            _activeGoals.Clear();
            _failedGoals.Clear();
            _goalQueue = new List<Goal>();
        }

        #endregion


    }
}
