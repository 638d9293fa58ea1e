/*
 * Tests for the start-up jobs: one run from Game.Start through the opening to the menu, and then
 * each way the menu starts a game (new game with and without the tutorial, a chosen mission, and
 * continue). StartWorld gives each test a fresh engine and its own data folder. Until steps frames
 * until a condition holds and fails the test on timeout, and Loading waits until the
 * LoadingManager is no longer loading. Restart keeps the data folder, so one run can save and the
 * next one can load.
 */
using FMOD.Studio;
using LanterixPlayer;
using RG.Lanterix.Common;
using RG.Lanterix.Menu;
using RG.Lanterix.Opening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Start
{
    /// <summary>The jobs of the start and the menu's game starts, one test each.</summary>
    public class StartJobTests : StartWorld
    {
        /// <summary>
        /// Follows a full start-up. The opening scene shows its splash while the menu is not yet
        /// loaded. By the time the menu is up, storage, the common bundle and localization are
        /// ready, the opening is unloaded, and the music volume comes from the settings.
        /// </summary>
        [Fact]
        public void StartRunsFromStartupThroughTheOpeningToTheMenu()
        {
            Data = Game.Start();
            Until(() => Loaded(OpeningScene.Name) && SplashManager.Instance != null);
            // Runs a fixed number of frames so the splash is checked while the opening is still
            // shown.
            EngineLoop.Run(60 * 3);
            Assert.True(SplashManager.Instance.SplashVisible);
            Assert.False(Loaded(MenuScene.Name));

            Until(() => Menu != null);
            Loading();
            EngineLoop.Step();

            Assert.Contains("Storage data initialized with user id=-1", Logs);
            Assert.Contains("Assigned Common", Logs);
            Assert.True(StorageManager.IsBundleLoaded("common"));
            Assert.True(I2.Loc.LocalizationManager.Sources.Count > 0);
            Assert.False(Loaded(OpeningScene.Name));
            // The menu must not arrive before the opening's splash time has passed.
            Assert.True(Time.time >= OpeningScene.SplashSeconds);
            FMODUnity.RuntimeManager.GetBus("bus:/Master/Music").getVolume(out float music, out _);
            Assert.Equal(Data.SettingsAsset.runtimeData.musicVolume, music);
            // The data folder is new and has no save, so Continue starts out disabled.
            Assert.False(Menu.continueIconManager.GetComponent<Button>().interactable);
            // Reads the AudioManager's private music instance to check that the menu theme is
            // playing.
            Serialized.Get<EventInstance>(AudioManager.Instance, "_musicEventInstance").getPlaybackState(out PLAYBACK_STATE theme);
            Assert.Equal(PLAYBACK_STATE.PLAYING, theme);
            Assert.Equal(BasePauseMenu.EGameState.Menu, BasePauseMenu.Instance.currentGameState);
        }

        /// <summary>
        /// The first new game goes to the tutorial in Scavenge_start with the survival mission.
        /// After the tutorial is marked completed, a new game passes through PickAstrocitizen and
        /// still loads Scavenge_start, but with the tutorial flag off.
        /// </summary>
        [Fact]
        public void NewGameGoesToTheTutorialUntilItIsCompletedThenToTheScavenge()
        {
            ToMenu().newGameIconManager.Click();
            Loading();

            Assert.True(Data.ItsTutorial.Value);
            Assert.True(Loaded("Scavenge_start"));
            Assert.False(Loaded(MenuScene.Name));
            Assert.True(StorageManager.IsBundleLoaded("scavenge"));
            Assert.Same(Data.SurvivalMission, Data.MissionData.CurrentMission);

            Data.TutorialCompleted.Value = true;
            // Going back to the menu is what clears ItsTutorial, which is checked before the
            // second start.
            GameManager.Instance.LoadMenu();
            Loading();
            Assert.False(Data.ItsTutorial.Value);
            Menu.newGameIconManager.Click();
            Menu.GetComponentInChildren<PickAstrocitizen>().StartGame();
            Loading();

            Assert.False(Data.ItsTutorial.Value);
            Assert.True(Loaded("Scavenge_start"));
        }

        /// <summary>
        /// Both mission screens change the current mission: the carousel moves forward to
        /// Missions[1], and the description panel moves back to Missions[0]. Starting from the
        /// description loads Survival in survival-only mode, with only the first character and
        /// captain index 0.
        /// </summary>
        [Fact]
        public void MissionScreensStartTheChosenMissionWithItsCaptain()
        {
            MenuManager menu = ToMenu();
            GameObject carousel = menu.transform.Find("Missions").gameObject;
            // The carousel is inactive in the menu; one step after activating it lets its
            // components wake before they are used.
            carousel.SetActive(true);
            EngineLoop.Step();
            var panel = carousel.GetComponent<MissionPanelController>();
            panel.CycleMissionForth();
            panel.SetCurrentMission();
            Assert.Same(Data.Missions[1], Data.MissionData.CurrentMission);
            // Checks the text of the medal counter's Max label once the carousel has set its
            // mission.
            Assert.Equal("/3", carousel.GetComponentInChildren<MedalCounterController>().transform.Find("Max").GetComponent<TMPro.TextMeshProUGUI>().text);

            GameObject description = menu.transform.Find("MissionDescription").gameObject;
            description.SetActive(true);
            description.GetComponent<MissionChangeController>().CycleMissionBack();
            Assert.Same(Data.Missions[0], Data.MissionData.CurrentMission);
            Assert.Equal("FirstFlight", description.transform.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("FirstFlight goal", description.GetComponentInChildren<MissionGoalController>().transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
            description.GetComponent<MissionDescriptionPanelController>().StartMission();
            Loading();

            Assert.True(Loaded("Survival"));
            Assert.True(Data.OnlySurvival.Value);
            Assert.Same(Data.Missions[0], Data.MissionData.CurrentMission);
            Assert.Equal(new[] { Data.Characters[0] }, Data.CharacterList.CharactersInGame);
            Assert.Equal(0, Data.PreviousCaptain.Value);
            Assert.True(StorageManager.IsBundleLoaded("survival"));
        }

        /// <summary>
        /// One run saves GameSave and GlobalGameData with Missions[1] as the mission and Continue
        /// available. A second run over the same folder must enable Continue, and clicking it must
        /// load Survival from the save with that mission restored.
        /// </summary>
        [Fact]
        public void ContinueLoadsTheGameSaveIntoTheSurvival()
        {
            ToMenu();
            Data.MissionData.CurrentMission = Data.Missions[1];
            Data.ContinueAvailable.Value = true;
            RG.Core.SaveSystem.StorageDataManager.TheInstance.Save("GameSave", null, null);
            RG.Core.SaveSystem.StorageDataManager.TheInstance.Save("GlobalGameData", null, null);
            // Starts a new engine without deleting the folder, so the two saves written just above
            // remain to be read.
            Restart();
            // In this run the Survival scene is built with a SchedulerManager tied to the game's
            // scheduler and end-of-day list, so that FromSave can be checked after loading.
            EngineLoop.SceneBuilders["Survival"] = () => Serialized.Add<RG.Lanterix.Survival.SchedulerManager>(new GameObject("SchedulerManager"),
                s => s.Set("_scheduler", Data.Scheduler).Set("_endOfDayListenerList", Data.EndOfDay));

            MenuManager menu = ToMenu();
            // After the reload, PreviousCaptain reads -1, not the value from the earlier run.
            Assert.Equal(-1, Data.PreviousCaptain.Value);
            Assert.True(menu.continueIconManager.GetComponent<Button>().interactable);
            menu.continueIconManager.Click();
            Loading();

            Assert.True(Loaded("Survival"));
            Assert.True(RG.Lanterix.Survival.SchedulerManager.Instance.FromSave);
            Assert.Same(Data.Missions[1], Data.MissionData.CurrentMission);
        }
    }
}
