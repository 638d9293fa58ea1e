/*
 * Runs one scavenge round as coroutines and records the phase in ScavengeState. Awake starts Load,
 * which builds a normal or tutorial ship, hands it to the players manager and plays the intro.
 * StartGameplay then chains Exploration, TheHunt and Outro. A round ends in a win if the players
 * manager reports being near the rescue pod; otherwise the tutorial repeats the hunt, and a normal
 * round is lost. ShowSummary saves progress and stats, then either starts the survival phase or
 * opens the summary screen. Each phase is announced through the event hub, and PlayerController
 * reads the pick-up and drop delays and the early-jump rule from here.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using RG.Lanterix.Menu;
using RG.Lanterix.EventEditor;
using FMODUnity;

namespace RG.Lanterix.Scavenge
{
    public enum ScavengeManagerEvents
    {
        StartedLoading,     // when initial load of scavenge maps starts
        FinishedLoading,    // when initial load of scavenge maps are done
        StartedIntro,       // when intro cutscene starts
        StartedExploration, // when player(s) can go around the map to search for loot
        StartedvHunt,       // when search period ends and the INVADER appears
        StartedOutro,       // when outro cutscene starts
        StartedOutroWon,    // when player(s) have arrived at pickup point in time
        StartedOutroLost,   // when pickup time is over
        Won,                // when summary is to be shown, win condition
        Lost,                // when summary is to be shown, lost condition
        TutorialRestart // Called when the tutorial fails
    }

    /// <summary>
    /// Compares events by value and hashes them by their underlying int, giving each enum member
    /// its own hash in the event hub's dictionary.
    /// </summary>
    public struct ScavengeManagerEventsComparer : IEqualityComparer<ScavengeManagerEvents>
    {
        public bool Equals(ScavengeManagerEvents x, ScavengeManagerEvents y)
        {
            return x == y;
        }

        public int GetHashCode(ScavengeManagerEvents obj)
        {
            return (int)obj;
        }
    }

    public class ScavengeManager : MonoBehaviour, IHaveEventHub<ScavengeManager, EventHubArgument<ScavengeManagerEvents>, ScavengeManagerEvents>, IActorBrain
    {

        protected EventHub<ScavengeManager, EventHubArgument<ScavengeManagerEvents>, ScavengeManagerEvents> _eventsHub = new DictionaryEventHub<ScavengeManager, EventHubArgument<ScavengeManagerEvents>, ScavengeManagerEvents>(default(ScavengeManagerEventsComparer));

        public virtual EventHub<ScavengeManager, EventHubArgument<ScavengeManagerEvents>, ScavengeManagerEvents> EventHub { get { return _eventsHub; } }

        public ScavengePlayersManager ScavengePlayersManager;
        public GameObject ScavengeSummaryScreen;
        public ScavengeAchievementsDatabase ScavengeAchievementsDatabase;

        /// <summary>
        /// Truncated to whole seconds when handed to the clock, so 60.7 becomes 60.
        /// </summary>
        public float ScavengeTime = 60;
        public string MusicSoundPath = "event:/Scavenge/SFX/ScavengeTheme";
        public string AlarmSoundPath = "event:/Scavenge/SFX/BaseAlert";
        public float DropDelay = 0.5f;
        public float PerWeightDelay = 0.2f;
        public float PickUpDelay = 0.5f;

        public PlayableDirector PlayableIntro;
        public PlayableDirector PlayableWinOutro;
        public PlayableDirector PlayableLoseOutro;

        public float LostStopMovementDelay = 1.2f;
        /// <summary>
        /// Early jumps are allowed only while the clock's current time is from 1 up to this value;
        /// see CanActiveJump.
        /// </summary>
        public int AllowJumpSecondsLeft = 5;

        public AlertPanel AlertPanel;

        public GlobalBoolVariable IsTutorial;
        public GlobalBoolVariable TutorialCompleted;
        public ShipGenerator ShipGenerator;

        private ScavengeTutorialDriver _tutorialDriver;

        /// <summary>
        /// Creates a new WaitForSeconds on each call, so a change to DropDelay takes effect on the
        /// next drop.
        /// </summary>
        public WaitForSeconds GetDropDelay()
        {
            return new WaitForSeconds(DropDelay);
        }

        public float GetPerWeightDelay()
        {
            return PerWeightDelay;
        }

        public float GetPickUpDelay()
        {
            return PickUpDelay;
        }

        /// <summary>
        /// Set in Load from the generated ship; it is null until the ship has been built.
        /// </summary>
        public RescurePodEntrance RescurePodEntrance { get; protected set; }

        public float BaseExplorationTime;

        public ScavengeClock clock;

        public CrewList CrewList;

        private bool _loaded;
        public bool Loaded { get { return _loaded; } }

        public int CurrentTime { get { return clock.currentTime; } }

        public ScavengeState ScavengeState { get; protected set; }

        private bool _won;

        /// <summary>
        /// Stored so SkipToOutro can stop the hunt before the clock finishes.
        /// </summary>
        Coroutine _theHunt;

        /// <summary>
        /// Puts the pause menu in menu mode and subscribes to the global scavenge hub before the
        /// first event fires. It then sets the Loading state and starts Load.
        /// </summary>
        protected virtual void Awake()
        {
            if(BasePauseMenu.Instance != null)
            {
                BasePauseMenu.Instance.currentGameState = BasePauseMenu.EGameState.Menu;
            }
            GlobalScavengeManagerEventsHub.I.Subscribe(this);
            ScavengeState = ScavengeState.Loading;
            _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedLoading));
            StartCoroutine(Load());
        }

        IEnumerator Load()
        {
            if (HandCursor.Instance)
            {
                HandCursor.Instance.MouseCursorVisible = false;
                HandCursor.Instance.RefreshCaptainCursor();
            }

            // Read once, so the tutorial or normal path chosen here holds for the whole load.
            var tutorial = IsTutorial.Value;

            RuntimeManager.LoadBank("SFX_Scavenge", true);

            if (tutorial)
            {
                yield return ShipGenerator.GenerateTutorialShip();
                _tutorialDriver = ShipGenerator.GetTutorialDriver();
                _tutorialDriver.InitTutorial(this);
                // Spawn point 0 must be replaced before ScavengePlayersManager.Init so the first
                // player starts at the tutorial position.
                ScavengePlayersManager.SpawnPoints[0] = _tutorialDriver.SpawnPoint;
            }
            else
            {
                yield return ShipGenerator.GenerateShip();
            }

          
            // Items stay disabled until a normal Exploration enables them. The tutorial path here
            // never calls EnableItems.
            ShipGenerator.DisableItems();


            RescurePodEntrance = ShipGenerator.GetRescurePodEntrance();
            ScavengePlayersManager.Init(this);
            // Loaded turns true and FinishedLoading fires one second after initialisation, then
            // the intro starts.
            yield return new WaitForSeconds(1);
            _loaded = true;
            _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.FinishedLoading));
            yield return Intro();
        }

        /// <summary>
        /// Nothing in this class calls it. Load stops after starting the intro, so this must be
        /// called to begin play.
        /// </summary>
        public void StartGameplay()
        {
            StartCoroutine(GameplayFlow());
        }

        /// <summary>
        /// Exploration time is taken from the players manager using BaseExplorationTime. The hunt
        /// coroutine is kept in _theHunt before it is awaited, and Outro runs after it.
        /// </summary>
        IEnumerator GameplayFlow()
        {
            var explorationTime = ScavengePlayersManager.GetExplorationTime(BaseExplorationTime);
            ScavengePlayersManager.StartTheHunt();
            if(BasePauseMenu.Instance != null)
            {
                BasePauseMenu.Instance.currentGameState = BasePauseMenu.EGameState.GamePlay;
            }
            yield return Exploration(explorationTime);
            _theHunt = StartCoroutine(TheHunt(ScavengeTime));
            yield return _theHunt;
            yield return Outro();
        }

        /// <summary>
        /// Starts the intro timeline and yields only one frame; it does not wait for the timeline
        /// to end.
        /// </summary>
        IEnumerator Intro()
        {
            ScavengeState = ScavengeState.Intro;
            _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedIntro));
            PlayableIntro.Play();
            yield return null;
        }

        IEnumerator Exploration(float explorationTime)
        {
            ScavengeState = ScavengeState.Exploration;
            _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedExploration));
            ScavengePlayersManager.UnpauseGameplay();
            if (_tutorialDriver != null)
            {
                // StartedExploration has already fired with the Exploration state before the
                // tutorial switches to Tutorial, and the tutorial driver, not the clock, decides
                // when this phase ends.
                ScavengeState = ScavengeState.Tutorial;
                RescurePodEntrance.SendEvent(RescurePodEntranceEvents.TheHuntStarted);
                yield return StartCoroutine(_tutorialDriver.TutorialExploration());
            }
            else
            {
                ShipGenerator.EnableItems();
                // Passes the negative and positive of the truncated time: 30.9 seconds gives -30
                // and 30.
                yield return StartCoroutine(clock.StartCount(-1 * (int)explorationTime, (int)explorationTime, false));
            }
        }

        public IEnumerator TheHunt(float scavengeTime)
        {
            ScavengeState = ScavengeState.Hunt;
            _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedvHunt));
            RescurePodEntrance.SendEvent(RescurePodEntranceEvents.TheHuntStarted);
            // Music and alarm are skipped while the ship generator is unloading, and empty paths
            // are skipped one by one.
            if (!ShipGenerator.I.IsUnloading)
            {
                if (!String.IsNullOrEmpty(MusicSoundPath))
                    RuntimeManager.PlayOneShot(MusicSoundPath);
                if (!String.IsNullOrEmpty(AlarmSoundPath))
                    RuntimeManager.PlayOneShot(AlarmSoundPath);
            }
            yield return StartCoroutine(clock.StartCount(0, (int)scavengeTime, true));
            // The pod is told the time ran out only after the clock coroutine finishes.
            RescurePodEntrance.SendEvent(RescurePodEntranceEvents.TimeOut);
            yield return null;
        }

        public bool GameWon { get { return _won; } }

        IEnumerator Outro()
        {
            var _sfx = RuntimeManager.GetBus(SFX_BUS);
            // Stops all events on the SFX bus with fade-out before the outcome is decided.
            _sfx.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            ScavengeState = ScavengeState.Outro;
            _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedOutro));
            // A win stops movement and jumps players to the pod entrance. It then records stats
            // and plays the win timeline.
            if (ScavengePlayersManager.IsNearRescuePod())
            {
                ScavengePlayersManager.StopMovement();
                _won = true;
                ScavengePlayersManager.Jump(RescurePodEntrance.GetPosition());
                _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedOutroWon));
                AddStats(true);
                PlayableWinOutro.Play();
            }
            else
            {
                // In the tutorial, a miss is never a loss: after the failed-exploration step it
                // runs the hunt and this Outro again, until players end near the pod.
                if (_tutorialDriver != null)
                {
                    ScavengeState = ScavengeState.Tutorial;
                    AlertPanel.Stop();
                    clock.Hide();
                    RescurePodEntrance.SendEvent(RescurePodEntranceEvents.TheHuntStarted);
                    _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.TutorialRestart));
                    yield return StartCoroutine(_tutorialDriver.TutorialFailedExploration());
                    _theHunt = StartCoroutine(TheHunt(ScavengeTime));
                    yield return _theHunt;
                    yield return Outro();
                    yield break;
                }
                else
                {
                    _won = false;
                    _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.StartedOutroLost));
                    AddStats(false);
                    // Movement stops only after LostStopMovementDelay, so players can still move
                    // briefly while the lose timeline starts.
                    StartCoroutine(DelayedStopMovement());
                    PlayableLoseOutro.Play();
                }
            }
            yield return null;
        }

        IEnumerator DelayedStopMovement()
        {
            yield return new WaitForSeconds(LostStopMovementDelay);
            ScavengePlayersManager.StopMovement();
        }

        public void PauseGameplay()
        {
            ScavengePlayersManager.PauseGameplay();
        }

        public void UnpauseGameplay()
        {
        }

        [SerializeField]
        private SaveEvent gameProgressSaveEvent;

        [SerializeField]
        private SaveEvent statsSaveEvent;

        [SerializeField]
        private GlobalBoolVariable isContinueAvailable;

        /// <summary>
        /// The tutorial completion flag is set before the saves start. Progress is saved first;
        /// only its success path sets isContinueAvailable and saves stats. Every success and
        /// failure callback calls ShowSummaryAfterSave, so the summary shows even when a save
        /// fails.
        /// </summary>
        public void ShowSummary()
        {
            Debug.Log("before save");
            if(IsTutorial.Value && _won)
            {
                TutorialCompleted.Value = true;
            }
            StorageDataManager.TheInstance.Save(gameProgressSaveEvent.DataTag, () =>
            {
                isContinueAvailable.Value = _won;
                StorageDataManager.TheInstance.Save(statsSaveEvent.DataTag, () =>
                {
                    ShowSummaryAfterSave();
                }, () =>
                {
                    ShowSummaryAfterSave();
                }, true);
            }, () => ShowSummaryAfterSave(), true);
        }

        /// <summary>
        /// The Don't Panic check runs on any success, tutorial included. Tutorial rounds then
        /// return without recording stats.
        /// </summary>
        private void AddStats(bool isSuccessful)
        {
            if (isSuccessful)
            {
                ScavengeAchievementsDatabase.CheckDontPanic();
            }

            if (IsTutorial.Value)
                return;

            ScavengeEntry entry = new ScavengeEntry();
            entry.IsSuccessful = isSuccessful;

            ScavangeItemsDatabase _itemsDatabase = ShipGenerator.I.itemsDistribute.itemsDatabase;
            
            if (isSuccessful)
            {
                List<string> _ids = new List<string>();

                // With 2 characters this gives 3. It gives 1 for 4 characters and also for 5 or
                // more, because of the floor of 1.
                entry.LeftForDead = Mathf.Max(5 - CrewList.crew.GetCharacterCount(), 1);

                // The empty list is passed in and then stored as ItemsIds.
                entry.TotalItems = _itemsDatabase.TotalItemsGathered(_ids);

                entry.TotalSoups = _itemsDatabase.TotalSoupsGathered();
                entry.ItemsIds = _ids;
            }

            StatsManager.Instance.AddScavengeStats(entry);
            
            // Achievement checks read the global stats after this round's entry has been added.
            if (isSuccessful)
            {
                var GlobalData = StatsManager.Instance.GetGlobalData("ScavengedItemsIDs");
                ScavengeAchievementsDatabase.CheckHandsFull(GlobalData);

                var _globalData = StatsManager.Instance.GetGlobalData("ScavengedSoups");
                ScavengeAchievementsDatabase.CheckSoupOdyssey(_globalData);

                ScavengeAchievementsDatabase.CheckAllSeatsTaken(CrewList.crew.GetCharacterCount());
            }
        }

        private void ShowSummaryAfterSave()
        {
            Debug.Log("after save");
            ScavengeState = ScavengeState.Summary;
            if (BasePauseMenu.Instance != null)
            {
                BasePauseMenu.Instance.currentGameState = BasePauseMenu.EGameState.Menu;
            }
            // A win starts survival with the generated ship's scenes. A loss shows the mouse
            // cursor, hides the hand sprite unless pointer mode is on, raises Lost and opens the
            // summary screen.
            if (_won)
            {
                _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.Won));
                var _scavenceScenes = ShipGenerator.I.GetScavangeScenes();
                GameManager.Instance.StartSurvival(_scavenceScenes);
            }
            else
            {
                if (HandCursor.Instance)
                {
                    HandCursor.Instance.MouseCursorVisible = true;
                    if (!HandCursor.Instance.isPointerMode)
                    {
                        HandCursor.Instance.HandSpriteVisible = false;
                    }
                }
                _eventsHub.Invoke(this, new EventHubArgument<ScavengeManagerEvents>(ScavengeManagerEvents.Lost));
                ScavengeSummaryScreen.SetActive(true);
            }
        }

        const string MASTER_BUS = "bus:/Master";
        const string SFX_BUS = "bus:/Master/SFX";

        /// <summary>
        /// Reached from PlayerController when CanActiveJump allows it. Stops the hunt coroutine,
        /// tells the pod time is out, and fades out every event on the master bus, not only SFX,
        /// before starting Outro directly.
        /// </summary>
        internal void SkipToOutro()
        {
            StopCoroutine(_theHunt);

            RescurePodEntrance.SendEvent(RescurePodEntranceEvents.TimeOut);
            RuntimeManager.GetBus(MASTER_BUS).stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            StartCoroutine(Outro());

        }

        internal bool CanActiveJump()
        {
            // True only during Hunt while the clock's current time is above 0 and at most
            // AllowJumpSecondsLeft. With 5, times 1 to 5 pass, while 0 and 6 fail.
            return ScavengeState == ScavengeState.Hunt && clock.currentTime > 0 && !(clock.currentTime > AllowJumpSecondsLeft);
        }

        public Transform _positionMarker;

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        public Rewired.Player Player
        {
            // The manager has no input player of its own.
            get
            {
                return null;
            }
        }
        public string Name
        {
            get
            {
                return gameObject.name;
            }
        }

        public Transform PositionMarker
        {
            get
            {
                return _positionMarker;
            }
        }

        void OnDestroy()
        {
            // Drops the references to the tutorial driver and the pod entrance when the manager is
            // destroyed.
            _tutorialDriver = null;
            RescurePodEntrance = null;
        }
    }
}
