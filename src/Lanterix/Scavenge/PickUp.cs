/*
 * Drives the scavenge tutorial. Each run copies a task list into a queue and, from a coroutine,
 * calls TaskUpdate on the current task every frame. A task's success starts the next task through
 * a one-time OnSuccess handler, and emptying the queue sets _finished, which ends the loop. The
 * normal run then re-enables items and records every pickup. The fail run returns those recorded
 * pickups to the ship, clears the player's hand and resources, and resets the record. InitTutorial
 * must be called first, since both runs use the manager it stores.
 */
using RG.Lanterix.Survival;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// One recorded pickup: the item data and the spawn point it was taken from.
    /// </summary>
    public class TutorialPickUp
    {
        public ScavangeItemData Item;
        public ItemSpawnPoint SpawnPoint;
    }

    public class ScavengeTutorialDriver : Module
    {
        public BaseSeed BaseSeed;
        
        public Transform SpawnPoint;

        public RoomData TutorialSleepingQuater;
        public RoomData TutorialBathroom;
        public RoomData TutorialEngineering;

        public List<ScavengeTutorialTask> Tasks = new List<ScavengeTutorialTask>();
        public List<ScavengeTutorialTask> FailFlowTasks = new List<ScavengeTutorialTask>();
        public float DelayAfterTasks = 3f;

        private List<TutorialPickUp> _pickUps = new List<TutorialPickUp>();

        public List<PriorityItemSpawnPoint> SpawnPoints;
        public HintAnnouncer HintAnnouncer;

        private Queue<ScavengeTutorialTask> _tasks;
        private ScavengeTutorialTask _currentTask;
        private bool _finished;
        private ScavengeManager _manager;

        [SerializeField]
        private PlayerResources _playerResources;

        private void NextTask()
        {
            // An empty queue means the last task has succeeded, so the run ends.
            if(_tasks.Count == 0)
            {
                Finished();
                return;
            }

            _currentTask  = _tasks.Dequeue();
            // Registered before TaskStart, so a task that succeeds during its own start still
            // advances the queue.
            _currentTask.OnSuccess.AddOneTime(NextTask);
            _currentTask.TaskStart(_manager, HintAnnouncer);
        }

        private void Finished()
        {
            _finished = true;
        }

        /// <summary>
        /// call immediatly on first scavenge enter
        /// shift to email scene (starehall)
        /// email scene plays for some time, continues and loads scavenge (here)
        /// scavenge triggers cutscene intro first then calls this
        /// </summary>
        public void InitTutorial(ScavengeManager manager)
        {
            _manager = manager;
        }

        public IEnumerator TutorialExploration()
        {
            _manager.ShipGenerator.DisableItems();
            // A fresh queue copied from Tasks, so the inspector list is not consumed.
            _tasks = new Queue<ScavengeTutorialTask>(Tasks);

            NextTask();

            _finished = false;

            while (!_finished)
            {
                // A success inside TaskUpdate starts the next task in the same frame, before this
                // loop checks _finished.
                if (_currentTask != null) {
                    _currentTask.TaskUpdate();
                }

                yield return null;
            }

            _manager.ShipGenerator.DisableItems();
            
            // Items stay disabled for DelayAfterTasks seconds before they are enabled for free
            // play.
            yield return new WaitForSeconds(DelayAfterTasks);
            

            _manager.ShipGenerator.EnableItems();

            PlayerController player = _manager.ScavengePlayersManager.PlayerController;
            // From here on, every pickup is recorded so that a failed run can put the items back.
            player.OnPickUp.Add(OnPickUp);
        }

        private void OnPickUp(ScavangeItemData data, ItemSpawnPoint spawnPoint)
        {
            _pickUps.Add(new TutorialPickUp() { Item = data, SpawnPoint = spawnPoint });
        }

        public IEnumerator TutorialFailedExploration()
        {
            _manager.ShipGenerator.DisableItems();

            _tasks = new Queue<ScavengeTutorialTask>(FailFlowTasks);
            NextTask();

            _finished = false;

            while (!_finished)
            {
                if (_currentTask != null)
                {
                    _currentTask.TaskUpdate();
                }
                yield return null;
            }

            // dump held items
            PlayerController player = _manager.ScavengePlayersManager.PlayerController;
            player.ClearHandForced();

            // Returns the pickups recorded since the normal run ended, before the list is emptied.
            _manager.ShipGenerator.RestoreItems(_pickUps);
            _manager.CrewList.RefreshCrewList();
            _pickUps.Clear();

            _manager.ShipGenerator.DisableItems();
            yield return new WaitForSeconds(DelayAfterTasks);
            _manager.ShipGenerator.EnableItems();
            // clear player resources so no weps carried through

            _playerResources.ClearResources();

        }

        public override void Load()
        {
        }

        public override void Unload()
        {
        }

        private void OnDestroy()
        {
            _manager = null;
        }
    }
}
