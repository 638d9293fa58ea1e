/*
 * Exercises the menu's features one test at a time: settings persistence, version labels,
 * quitting, credits, achievements, the pause menu, gamepad focus and navigation, tooltips, global
 * stats, captain choice, key remapping and scene loading. Most tests take a component from Held or
 * Add, fill its fields directly or by reflection, and activate its GameObject. They then drive it
 * with EngineLoop.Step, simulated Rewired and Input presses, or direct calls. Tests of persistence
 * save, call Restart and rebuild the same objects, so their second half reads only what was
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using I2.Loc;
using RG.Core.GameVersion;
using RG.Core.SaveSystem;
using GamepadInput;
using RG.Lanterix;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Menu;
using RG.Lanterix.Survival;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Menu
{
    /// <summary>The menu's jobs, one test each; the game starts from the menu are in tests/Start.</summary>
    public class MenuJobTests : MenuWorld
    {
        /// <summary>
        /// Reads the current volume of the named FMOD bus and discards the second out value.
        /// </summary>
        static float Volume(string bus)
        {
            RuntimeManager.GetBus(bus).getVolume(out float volume, out _);
            return volume;
        }

        /// <summary>The settings asset of the StorageDataManager prefab, registered to its save event.</summary>
        static SettingsSO Settings(SaveEvent saveEvent)
        {
            // The asset gets id Settings_main and empty static data, and is registered on the
            // given save event, so Storage writes and reloads it through that event.
            var settings = Data<SettingsSO>("{\"_guid\":\"Settings_main\",\"staticData\":{}}");
            settings.SaveEvent = saveEvent;
            settings.Register();
            return settings;
        }

        /// <summary>Player 0's keyboard maps of the "movement" category, one per layout.</summary>
        static ControllerMap[] KeyboardLayouts()
        {
            // Loads the keyboard maps for controller 0, category 3, layouts 0 and 1; the tests
            // compare their enabled flags.
            var maps = ReInput.players.GetPlayer(0).controllers.maps;
            return new[] { maps.LoadMap(ControllerType.Keyboard, 0, 3, 0), maps.LoadMap(ControllerType.Keyboard, 0, 3, 1) };
        }

        /// <summary>
        /// The first half changes each option and saves. After Restart, the second half rebuilds
        /// the same objects and expects SetAllSettings to restore every value.
        /// </summary>
        [Fact]
        public void OptionsApplyVolumesGammaLanguageAndLayoutAndAreReadBackAtTheNextStart()
        {
            SaveEvent saveEvent = SaveEvent("settings");
            SettingsSO settings = Settings(saveEvent);
            Storage(saveEvent);
            ControllerMap[] layouts = KeyboardLayouts();
            OptionsManager options = Held<OptionsManager>();
            options.settings = settings;
            options.gammaSlider = options.gameObject.AddComponent<Slider>();
            options.gameObject.SetActive(true);
            // GammaValue writes to the camera's post-processing profile and reads the gamma from
            // the same settings asset.
            var camera = new GameObject("Camera");
            camera.AddComponent<PostProcessingBehaviour>().profile = Data<PostProcessingProfile>();
            GammaValue gamma = camera.AddComponent<GammaValue>();
            SetField(gamma, "settingsSO", settings);

            var slider = new GameObject("Master").AddComponent<Slider>();
            slider.value = 0.8f;
            // Trace: the master slider at 0.8 sets the Master bus to 0.8. The gamma slider at 0.3
            // becomes the profile's postExposure after UpdateGamma. NextLanguage is expected to
            // move from the starting language to Polish.
            options.UpdateMasterVolume(slider);
            options.gammaSlider.value = 0.3f;
            options.UpdateGamma(options.gammaSlider);
            gamma.UpdateGamma();
            options.NextLanguage();
            KeyboardSchema azerty = Held<KeyboardSchema>("Azerty");
            // The AZERTY schema's toggle is on and names the azerty map, so SetControlsScheme is
            // expected to disable the first keyboard layout and enable the second.
            azerty.gameObject.AddComponent<Toggle>().isOn = true;
            azerty.map = "azerty";
            azerty.settings = settings;
            azerty.gameObject.SetActive(true);
            options.SetControlsScheme(azerty);
            // The saved runtimeData is what the second half reads back.
            settings.runtimeData.Save();

            Assert.Equal(0.8f, Volume("bus:/Master"));
            Assert.Equal(0.3f, camera.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings.basic.postExposure);
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
            Assert.Equal(new[] { false, true }, layouts.Select(m => m.enabled));
            // The changes go to runtimeData; staticData.masterVolume is expected to stay 0.5.
            Assert.Equal(0.5f, settings.staticData.masterVolume);

            Restart();
            // The bus volume and language are reset after Restart, so the asserts below pass only
            // if SetAllSettings reapplies the saved values.
            RuntimeManager.GetBus("bus:/Master").setVolume(1f);
            LocalizationManager.CurrentLanguage = "English";
            layouts = KeyboardLayouts();
            saveEvent = SaveEvent("settings");
            settings = Settings(saveEvent);
            Storage(saveEvent);
            options = Held<OptionsManager>();
            options.settings = settings;
            options.SetAllSettings();

            Assert.Equal(0.8f, settings.runtimeData.masterVolume);
            Assert.Equal(0.8f, Volume("bus:/Master"));
            Assert.Equal(0.3f, settings.runtimeData.gammaVal);
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
            Assert.Equal(new[] { false, true }, layouts.Select(m => m.enabled));
        }

        [Fact]
        public void SetGameVersionAndTheOptionsShowTheGameVersion()
        {
            // The debug-build variable is set before the label starts and cleared after one frame,
            // so it does not reach later tests.
            Environment.SetEnvironmentVariable("LANTERIX_DEBUG_BUILD", "1");
            var version = Data<GameVersion>("{\"Major\":1,\"Minor\":2,\"Build\":3,\"Patch\":4,\"BuildName\":\"Release\"}");
            SetGameVersion label = Held<SetGameVersion>("Version");
            label.gameObject.AddComponent<TextMeshProUGUI>();
            SetField(label, "GameVersion", version);
            label.gameObject.SetActive(true);
            OptionsManager options = Held<OptionsManager>();
            options.settings = Data<SettingsSO>("{\"runtimeData\":{}}");
            SetField(options, "_gameVersionData", version);
            var versionLabel = new GameObject().AddComponent<TextMeshProUGUI>();
            SetField(options, "_versionLabel", versionLabel);
            options.gameObject.SetActive(true);
            EngineLoop.Step();
            Environment.SetEnvironmentVariable("LANTERIX_DEBUG_BUILD", null);

            // Expected text: BuildName, a newline, then "ver." and Major.Minor.Build.Patch, so 1,
            // 2, 3 and 4 give ver. 1.2.3.4. Both the label and the options version label are
            // expected to show it.
            string expected = "Release" + Environment.NewLine + "ver. 1.2.3.4";
            Assert.Equal(expected, label.GetComponent<TextMeshProUGUI>().text);
            Assert.True(label.gameObject.activeSelf);
            Assert.Equal(expected, versionLabel.text);
        }

        /// <summary>
        /// EngineLoop.Run is expected to report how many of the requested frames ran: 1 of 1 before
        /// quitting, and 0 of 100 once ExitGame or CloseGame has asked to quit.
        /// </summary>
        [Fact]
        public void ExitGameAndCloseGameEndTheFrameLoop()
        {
            MenuManager menu = Add<MenuManager>();
            menu.ExitGame();
            Assert.Equal(0, EngineLoop.Run(100));

            Restart();
            GameManager game = Add<GameManager>();
            Assert.Equal(1, EngineLoop.Run(1));
            game.CloseGame();
            Assert.True(EngineLoop.QuitRequested);
            Assert.Equal(0, EngineLoop.Run(100));
        }

        [Fact]
        public void CreditsAdvanceByThemselvesSkipAndGoBack()
        {
            CreditsManager credits = Held<CreditsManager>();
            credits.SkipButton = new GameObject("Skip").AddComponent<RectTransform>();
            // Three screens are added; only the first is expected to show at the start.
            for (int i = 0; i < 3; i++) credits.creditsScreens.Add(new GameObject("Screen" + i));
            credits.gameObject.SetActive(true);
            bool[] Shown() => credits.creditsScreens.Select(s => s.activeSelf).ToArray();

            Assert.Equal(new[] { true, false, false }, Shown());
            // Five one-second frames are expected to advance to the second screen without any
            // input.
            for (int i = 0; i < 5; i++) EngineLoop.Step(1f);
            Assert.Equal(new[] { false, true, false }, Shown());

            // Skip plus a short frame is expected to land on the last screen, index 2, and
            // ShowPrevious steps back to index 1.
            credits.Skip();
            EngineLoop.Step(0.1f);
            Assert.Equal(2, credits.currentScreen);
            credits.ShowPrevious();
            Assert.Equal(new[] { false, true, false }, Shown());
        }

        [Fact]
        public void AchievementsUnlockThroughSteamAndTheManagerSyncsThemWithGoalsAndPlatform()
        {
            LocalizationManager.CurrentLanguage = "English";
            // Ids get a fresh suffix so Steam state left by other runs cannot match.
            string id = "ACH_" + Guid.NewGuid().ToString("N");
            var unlocked = Data<Achievement>("{\"_steamID\":\"" + id + "_A\"}");
            var progressed = Data<Achievement>("{\"_steamID\":\"" + id + "_B\"}");
            var fromSteam = Data<Achievement>("{\"_steamID\":\"" + id + "_C\"}");

            AchievementsSystem.UnlockAchievement(unlocked);
            // Progress of 3 out of 10 leaves progressed locked; 12 out of 10, past the maximum,
            // unlocks it.
            AchievementsSystem.ProgressAchievement(progressed, 3, 10);
            Assert.True(unlocked.IsAchieved);
            Assert.True(AchievementsSystem.IsAchievementUnlocked(unlocked));
            Assert.False(progressed.IsAchieved);
            AchievementsSystem.ProgressAchievement(progressed, 12, 10);
            Assert.True(AchievementsSystem.IsAchievementUnlocked(progressed));

            var byGoal = Data<Achievement>("{\"_steamID\":\"" + id + "_D\"}");
            var goal = ScriptableObject.CreateInstance<RG.Lanterix.GoalEditor.Goal>();
            goal.IsAchieved = true;
            // fromSteam is unlocked on Steam only; the manager is expected to copy this into
            // IsAchieved when it starts.
            Steamworks.SteamUserStats.SetAchievement(fromSteam.SteamId);
            AchievementManager manager = Held<AchievementManager>();
            SetField(manager, "_achievementsList", new List<Achievement> { byGoal, fromSteam });
            // GoalAchievementConnection is a non-public nested type, so the link that pairs the
            // achieved goal with byGoal is built and filled by reflection.
            Type link = typeof(AchievementManager).GetNestedType("GoalAchievementConnection", BindingFlags.NonPublic);
            var links = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(link));
            object connection = Activator.CreateInstance(link);
            link.GetField("Goal").SetValue(connection, goal);
            link.GetField("Achievement").SetValue(connection, byGoal);
            links.Add(connection);
            SetField(manager, "_goalAchievementConnections", links);
            EnableIfAchievementUnlocked badge = Held<EnableIfAchievementUnlocked>("Badge");
            badge.achievement = fromSteam;
            manager.gameObject.SetActive(true);
            EngineLoop.Step();
            // The badge is activated only after the manager's first frame, so it sees fromSteam
            // already marked achieved.
            badge.gameObject.SetActive(true);
            AchievementTooltipContent slot = Held<AchievementTooltipContent>();
            slot.achievement = fromSteam;
            // The title is a localization term; with English current, it is expected to render as
            // Ready.
            fromSteam.title = "UI/Ready";
            SetField(slot, "icon", slot.gameObject.AddComponent<Image>());
            SetField(slot, "selectable", slot.gameObject.AddComponent<Selectable>());
            slot.gameObject.SetActive(true);
            AchievementTooltipContentHandler handler = Add<AchievementTooltipContentHandler>();
            var text = handler.gameObject.AddComponent<TextMeshProUGUI>();
            SetField(handler, "_text", text);
            EngineLoop.Step();
            // The handler fills its text from the slot; for an achieved entry, the text is
            // expected to start with the title in a yellow colour tag.
            handler.HandleContent(slot);

            Assert.True(slot.IsValid());
            Assert.True(slot.GetComponent<Image>().enabled);
            Assert.StartsWith("<color=#FFFF00>Ready</color>", text.text);
            Assert.True(fromSteam.IsAchieved);
            Assert.True(byGoal.IsAchieved);
            Assert.True(AchievementsSystem.IsAchievementUnlocked(byGoal));
            Assert.True(badge.gameObject.activeSelf);
        }
    
        [Fact]
        public void PauseMenuTogglesTimeBusesAndPanelsAndQuitsToTheMenu()
        {
            GameManager game = Managers();
            Cursor();
            PauseMenu pause = Held<PauseMenu>();
            // The pause panel and the restart button are plain objects so their active state can
            // be checked, and the menu starts in the gameplay state.
            pause.pausePanel = new GameObject("PausePanel").AddComponent<Canvas>();
            pause.restartBtn = new GameObject("Restart");
            pause.currentGameState = BasePauseMenu.EGameState.GamePlay;
            pause.gameObject.SetActive(true);
            Player player = ReInput.players.GetPlayer(0);
            EngineLoop.Step();

            // IngameMenu is held down for exactly one frame, then released.
            player.SetButton(RGActions.GameActions.IngameMenu, true);
            EngineLoop.Step();
            player.SetButton(RGActions.GameActions.IngameMenu, false);
            // Pausing is expected to stop time, pause the music bus, show the panel, hide the
            // restart button and make this menu BasePauseMenu.Instance.
            RuntimeManager.GetBus("bus:/Master/Music").getPaused(out bool musicPaused);
            Assert.Same(pause, BasePauseMenu.Instance);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(musicPaused);
            Assert.True(pause.pausePanel.gameObject.activeSelf);
            Assert.False(pause.restartBtn.activeSelf);

            // QuitToMenu is expected to restore time scale 1, unpause the SFX bus, hide the panel
            // and start loading the Menu scene.
            pause.QuitToMenu();
            RuntimeManager.GetBus("bus:/Master/SFX").getPaused(out bool sfxPaused);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(sfxPaused);
            Assert.False(pause.pausePanel.gameObject.activeSelf);
            Assert.Equal("Menu", game.LoadingManager.SceneBeingLoaded);
        }

        /// <summary>
        /// Makes a button under the parent's transform, with a GamepadButton that carries the
        /// selection priority and refreshes in ON_REFRESH mode.
        /// </summary>
        static T UIButton<T>(string name, Component parent, int priority = 0) where T : Button
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().SetParent(parent.transform);
            T button = go.AddComponent<T>();
            GamepadButton gamepad = go.AddComponent<GamepadButton>();
            gamepad.SelectionPriority = priority;
            gamepad.RefreshInteractableMode = RefreshInteractableMode.ON_REFRESH;
            return button;
        }

        [Fact]
        public void GamepadPanelsPassFocusSelectTheirPriorityButtonAndNavigateByOverrides()
        {
            HandCursor cursor = Cursor();
            EventSystem.current.gameObject.AddComponent<GamepadPointerInputModule>();
            // Gamepad mode and the gamepad pointer input module are turned on before any panel
            // opens.
            cursor.EnterGamepadMode();
            GamepadPanel main = Held<GamepadPanel>("Main");
            MenuManagerInteractableRefresher refresher = main.gameObject.AddComponent<MenuManagerInteractableRefresher>();
            Button newGame = UIButton<Button>("NewGame", main, 1), continueGame = UIButton<Button>("Continue", main, 2);
            var options = Held<NavigationOverrideButton>("OptionsTarget");
            options.gameObject.SetActive(true);
            var template = new GameObject("Template").AddComponent<Selectable>();
            // The template's mapped target is options. AddNavigationMapping receives the template
            // list in its first slot and nulls in the other three, with Down starting empty.
            template.gameObject.AddComponent<NavigationMappingTemplate>().CurrentlyMappedTarget = options;
            NavigationOverrideButton overrideButton = UIButton<NavigationOverrideButton>("Override", main);
            overrideButton.Down = new List<Selectable>();
            overrideButton.AddNavigationMapping(new List<Selectable> { template }, null, null, null);
            MenuManager menu = Held<MenuManager>();
            // A new GlobalBoolVariable leaves continue unavailable; the icon manager and the
            // refresher both hold the continue button.
            menu.continueAvailable = Data<GlobalBoolVariable>();
            menu.continueIconManager = Add<IconManager>();
            SetField(menu.continueIconManager, "Selectables", new Selectable[] { continueGame });
            SetField(refresher, "Menu", menu);
            SetField(refresher, "Selectables", new Selectable[] { newGame, continueGame });
            main.gameObject.SetActive(true);
            Assert.Same(main, GamepadPanel.CurrentPanel);

            GamepadPanelCloseable dialog = Held<GamepadPanelCloseable>("Dialog");
            Button close = UIButton<Button>("Close", dialog);
            close.onClick.AddListener(() => dialog.gameObject.SetActive(false));
            SetField(dialog, "masterPanel", main);
            SetField(dialog, "closeButton", close);
            // Opening the dialog, whose master panel is main, takes the focus and makes main
            // non-interactable.
            dialog.gameObject.SetActive(true);
            Assert.Same(dialog, GamepadPanel.CurrentPanel);
            Assert.False(main.Interactable);
            Player player = ReInput.players.GetPlayer(0);
            EngineLoop.Step();
            // B is held for one frame, then five short frames let the close take effect.
            player.SetButton((int)XboxButtons.B, true);
            EngineLoop.Step();
            player.SetButton((int)XboxButtons.B, false);
            for (int i = 0; i < 5; i++) EngineLoop.Step(0.05f);
            // After the close, focus and interactivity return to main. Continue, with priority 2,
            // is not interactable, so newGame is expected to be selected.
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Same(main, GamepadPanel.CurrentPanel);
            Assert.True(main.Interactable);
            Assert.False(continueGame.interactable);
            Assert.Same(newGame.gameObject, EventSystem.current.currentSelectedGameObject);

            // Pressing down on the override button is expected to select options through the
            // template's mapped target.
            EventSystem.current.SetSelectedGameObject(overrideButton.gameObject);
            player.SetAxis(RewiredConsts.Action.UIVertical, -1f);
            EngineLoop.Step();
            player.SetAxis(RewiredConsts.Action.UIVertical, 0f);
            Assert.Equal(options.gameObject.name, EventSystem.current.currentSelectedGameObject?.name);
        }
    
        [Fact]
        public void TooltipsShowTheirContentAfterTheHoverDelayUnlessTheirTagIsFiltered()
        {
            Cursor();
            LocalizationManager.CurrentLanguage = "English";
            var hiddenTag = Data<TooltipTag>();
            // hiddenTag is one of the known tags; it filters tooltips only once it is added to the
            // manager's tag data.
            var tags = Data<TooltipTagData>();
            tags.AllTags.Add(hiddenTag);
            TooltipTagManager manager = Held<TooltipTagManager>();
            SetField(manager, "_tagData", tags);
            manager.gameObject.SetActive(true);
            var tooltip = new GameObject("Tooltip").AddComponent<RectTransform>();
            tooltip.gameObject.SetActive(false);
            var text = tooltip.gameObject.AddComponent<TextMeshProUGUI>();
            SetField(tooltip.gameObject.AddComponent<TextTooltipContentHandler>(), "_text", text);
            TooltipController Hover(string term, TooltipTag tag)
            {
                // Each hover target owns a text term, shares the one tooltip and the tag data, and
                // carries a single tag.
                TooltipController controller = Held<TooltipController>(term);
                controller.gameObject.AddComponent<RectTransform>();
                SetField(controller.gameObject.AddComponent<TextTooltipContent>(), "_textTerm", new LocalizedString(term));
                SetField(controller, "_tooltipRectTransform", tooltip);
                SetField(controller, "_tagData", tags);
                SetField(controller, "_tooltipTags", new List<TooltipTag> { tag });
                SetField(controller, "_gamepadTooltipPivotOverride", new TooltipPivotOverride());
                controller.gameObject.SetActive(true);
                return controller;
            }
            TooltipController ready = Hover("UI/Ready", Data<TooltipTag>()), hidden = Hover("UI/Day", hiddenTag);
            Assert.Same(manager, TooltipTagManager.Instance);

            // The tooltip is expected to be hidden after 0.3 s and shown after 0.7 s, so the hover
            // delay falls between the two. It opens with pivot (0, 0) and the text Ready, and
            // hides as soon as the pointer exits.
            ready.OnPointerEnter(null);
            EngineLoop.Step(0.3f);
            Assert.False(tooltip.gameObject.activeSelf);
            EngineLoop.Step(0.3f);
            EngineLoop.Step(0.1f);
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Equal("Ready", text.text);
            Assert.Equal(new Vector2(0, 0), tooltip.pivot);
            ready.OnPointerExit(null);
            Assert.False(tooltip.gameObject.activeSelf);

            // With hiddenTag filtered, 1.5 s of hovering shows nothing. Removing the filter while
            // still hovering shows the tooltip within one 0.1 s frame.
            manager.TagData.AddTag(hiddenTag.Id);
            hidden.OnPointerEnter(null);
            for (int i = 0; i < 3; i++) EngineLoop.Step(0.5f);
            Assert.False(tooltip.gameObject.activeSelf);
            manager.TagData.RemoveTag(hiddenTag);
            EngineLoop.Step(0.1f);
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Equal("DAY", text.text);
        }

        [Fact]
        public void GlobalStatsAddUpAcrossRunsInGlobalGameDataAndGetStatValueShowsOne()
        {
            var list = Data<GlobalStatsList>("{\"_variables\":[\"ScavengedSoups\",\"ScavengedItems\",\"TotalTryEvacuations\",\"SuccessfulEvacuations\",\"TotalCharactersDeadOnScavenge\"],\"_list\":[\"ScavengedItemsIDs\"]}");
            StatsManager Run()
            {
                // Each run builds the global save event, stats asset, storage, mission manager and
                // stats manager afresh, so the second run sees only what was stored.
                SaveEvent global = SaveEvent("GlobalGameData");
                var stats = Data<GlobalStats>("{\"_guid\":\"globaltStats_main\"}");
                SetField(stats, "_globalStats", list);
                SetField(stats, "_saveEvent", global);
                stats.Register();
                Storage(SaveEvent("settings"), global);
                MissionManager missions = Held<MissionManager>();
                SetField(missions, "_missionManagerData", Data<MissionManagerData>());
                missions.gameObject.SetActive(true);
                StatsManager manager = Held<StatsManager>();
                SetField(manager, "_globalStats", stats);
                SetField(manager, "_saveEvent", SaveEvent("game"));
                SetField(manager, "_isTutorial", Data<GlobalBoolVariable>());
                manager.gameObject.SetActive(true);
                return manager;
            }

            StatsManager manager = Run();
            // First run: 3 soups, successful, item ids a, b and a.
            manager.AddScavengeStats(new ScavengeEntry { TotalSoups = 3, TotalItems = 2, IsSuccessful = true, ItemsIds = new List<string> { "a", "b", "a" } });
            // Saving GlobalGameData is what carries the first run's totals across Restart.
            StorageDataManager.TheInstance.Save("GlobalGameData", null, null);
            Restart();
            manager = Run();
            // Second run: 4 soups, not successful, item id c.
            manager.AddScavengeStats(new ScavengeEntry { TotalSoups = 4, ItemsIds = new List<string> { "c" } });
            GetStatValue label = Held<GetStatValue>();
            label.gameObject.AddComponent<TextMeshProUGUI>();
            label.key = "ScavengedSoups";
            label.outOfNumber = "/10";
            label.gameObject.SetActive(true);
            EngineLoop.Step();

            Assert.Same(manager, StatsManager.Instance);
            // Trace: soups 3 + 4 = 7, shown with outOfNumber as 7/10. Each scavenge counts as a
            // try, giving 2 tries and 1 success. The distinct ids a, b and c give 3.
            Assert.Equal("7/10", label.GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(2, manager.GetGlobalData("TotalTryEvacuations"));
            Assert.Equal(1, manager.GetGlobalData("SuccessfulEvacuations"));
            Assert.Equal(3, manager.GetGlobalData("ScavengedItemsIDs"));
        }

        [Fact]
        public void TheCaptainIsChosenFromTheCadetsShownOnTheCursorAndPersonalisesTheRoom()
        {
            // The full game starts, then up to 3600 frames run until a MenuManager exists and
            // nothing is loading.
            LanterixPlayer.GameData data = LanterixPlayer.Game.Start();
            MenuManager Menu() => UnityEngine.Object.FindObjectOfType<MenuManager>();
            for (int i = 0; i < 3600 && (Menu() == null || GameManager.Instance.LoadingManager.CurrentlyLoading); i++) EngineLoop.Step();
            Character ava = data.Characters[0], bruno = data.Characters[1];
            CharacterSet set = data.AllCharacters;
            CharacterList crew = data.CharacterList;
            GlobalIntVariable previousCaptain = data.PreviousCaptain;
            // Making the first character unavailable is expected to show its icon as Locked.
            data.CharactersAvailable[0].Value = false;
            Menu().transform.Find("SurvivalButton").GetComponent<Button>().onClick.Invoke();
            EngineLoop.Step();
            CadetIcon[] icons = Menu().GetComponentsInChildren<CadetIcon>();
            CadetIcon avaIcon = icons[0], brunoIcon = icons[1];
            Assert.Equal("Locked", avaIcon.nameText.text);
            Assert.Equal("Bruno_buttonIcon", brunoIcon.image.sprite.name);
            Assert.Equal("Bruno", brunoIcon.nameText.text);

            // Picking Bruno is expected to make him captain, store his index 1 as the previous
            // captain, and put his cursor icon on the hand cursor.
            brunoIcon.GetComponent<Button>().onClick.Invoke();
            Assert.True(bruno.RuntimeData.IsCaptain);
            Assert.Equal(1, previousCaptain.Value);
            Assert.Equal("Bruno_cursorIcon", Singleton<HandCursor>.Instance.GetComponent<Image>().sprite.name);

            CadetPanelCharacter Panel(Character character)
            {
                var cadet = Data<CadetPanelCharacter>();
                cadet.character = character;
                cadet.allCharacters = crew;
                cadet.previousCaptain = previousCaptain;
                cadet.posture = new Sprite();
                return cadet;
            }
            CadetPanelIcon panel = Held<CadetPanelIcon>();
            panel.useToCycle = true;
            panel.cadetList = new[] { Panel(ava), Panel(bruno) };
            panel.stats = new Image[0];
            panel.posture = panel.gameObject.AddComponent<Image>();
            panel.gameObject.SetActive(true);
            // Cycling by 1 from Bruno, index 1 of two cadets, is expected to land on Ava at index
            // 0, making her captain and showing her posture.
            panel.Cycle(1);
            Assert.True(ava.RuntimeData.IsCaptain);
            Assert.False(bruno.RuntimeData.IsCaptain);
            Assert.Equal(0, previousCaptain.Value);
            Assert.Same(panel.cadetList[0].posture, panel.posture.sprite);

            var room = Held<RoomPersonalisation>();
            room.characterSet = set;
            room.previousCaptain = previousCaptain;
            // CharacterActionsMenu cannot be named here, so its list and entries are built by
            // reflection; each entry records its character's name when invoked.
            Type entry = typeof(RoomPersonalisation).Assembly.GetType("RG.Lanterix.Menu.CharacterActionsMenu");
            var actions = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entry));
            string personalised = null;
            foreach (Character character in set.AllCharacters)
            {
                object action = Activator.CreateInstance(entry, true);
                SetField(action, "character", character);
                var onPick = new UnityEngine.Events.UnityEvent();
                onPick.AddListener(() => personalised = character.name);
                SetField(action, "action", onPick);
                actions.Add(action);
            }
            SetField(room, "actions", actions);
            // The previous captain is Ava, so her action is expected to run.
            room.PersonalizeStation();
            Assert.Equal(ava.name, personalised);
        }
    
        [Fact]
        public void KeyRemappingListsTheAssignableActionsTakesTheNextKeyAndKeepsIt()
        {
            LanterixPlayer.InputData.Build();
            // The button prefab carries a name label and a key label as its children.
            GameObject prefab = EngineLoop.CreatePrefab("AssignableButton", go =>
            {
                AssignableButtonPrefab button = go.AddComponent<AssignableButtonPrefab>();
                button.actionName = new GameObject("Name").AddComponent<TextMeshProUGUI>();
                button.actionButton = new GameObject("Key").AddComponent<TextMeshProUGUI>();
                button.actionName.transform.SetParent(go.transform);
                button.actionButton.transform.SetParent(go.transform);
            });
            RewiredButtonRemapper remapper = Held<RewiredButtonRemapper>();
            remapper.buttonPrefab = prefab.GetComponent<AssignableButtonPrefab>();
            remapper.poolButtonPanel = Held<PoolButtonPanel>();
            remapper.gameObject.SetActive(true);
            EngineLoop.Step();

            AssignableButtonPrefab[] buttons = remapper.GetComponentsInChildren<AssignableButtonPrefab>();
            // Five assignable actions are expected, and Grab-Drop starts bound to E.
            Assert.Equal(5, buttons.Length);
            AssignableButtonPrefab pickUp = buttons.Single(b => b.actionName.text == "UI Controls Grab-Drop");
            Assert.Equal("E", pickUp.actionButton.text);
            // Clicking opens the pool panel; Q, pressed for one frame, is taken as the new key,
            // and the panel closes.
            pickUp.Click();
            Assert.True(remapper.poolButtonPanel.gameObject.activeSelf);
            Input.SetKey(KeyCode.Q, true);
            EngineLoop.Step();
            Input.SetKey(KeyCode.Q, false);
            EngineLoop.Step();
            Assert.Equal("Q", pickUp.actionButton.text);
            Assert.False(remapper.poolButtonPanel.gameObject.activeSelf);

            // After Restart the saved user data is loaded, and the one enabled map in category 3
            // is expected to bind PickUp to Q.
            Restart();
            LanterixPlayer.InputData.Build();
            ReInput.userDataStore.Load();
            ControllerMap reloaded = ReInput.players.GetPlayer(0).controllers.maps.GetAllMapsInCategory(3).Single(m => m.enabled);
            Assert.Equal(KeyCode.Q, reloaded.ElementMapsWithAction(RewiredConsts.Action.PickUp).Single().keyCode);
        }
    
        [Fact]
        public void LoadingRunsBehindTheObscurerWithAPosterAndSwapsTheContentPacksPerScene()
        {
            // Fresh bundle names keep the loaded-bundle state of other runs apart.
            string menuBundle = "menu_" + Guid.NewGuid().ToString("N"), scavengeBundle = "scavenge_" + Guid.NewGuid().ToString("N");
            var packs = Data<AvailableContentsPacks>("{\"_contentPacks\":[{\"Enabled\":true,\"Name\":\"Menu\",\"SpriteAtlases\":[{\"_name\":\"" + menuBundle + "\"}]},"
                + "{\"Enabled\":true,\"Name\":\"Scavenge\",\"SpriteAtlases\":[{\"_name\":\"" + scavengeBundle + "\"}]}]}");
            var atlas = new UnityEngine.U2D.SpriteAtlas { name = "MenuAtlas" };
            atlas.packedSprites.Add(new Sprite { name = "Logo" });
            // The atlas is registered under bundle name, slash, atlas name, and holds a packed
            // sprite named Logo.
            EngineLoop.Assets[menuBundle + "/MenuAtlas"] = atlas;
            GameManager game = Managers(packs);
            var missions = Held<MissionManager>();
            SetField(missions, "_missionManagerData", Data<MissionManagerData>());
            missions.gameObject.SetActive(true);
            var poster = Data<RG.Lanterix.Loading.Poster>("{\"_topText\":{\"mTerm\":\"UI/Ready\"}}");
            var posters = Data<RG.Lanterix.Loading.PosterList>();
            SetField(posters, "_posters", new[] { poster });
            TextMeshProUGUI topText = null;
            // The Loading scene holds a poster display with a plain poster and a mission poster;
            // topText keeps the first label made, which is the plain poster's top text.
            EngineLoop.SceneBuilders["Loading"] = () =>
            {
                var display = Held<RG.Lanterix.Loading.DisplayPoster>();
                RG.Lanterix.Loading.PosterController Poster(string name)
                {
                    var controller = new GameObject(name).AddComponent<RG.Lanterix.Loading.PosterController>();
                    foreach (string text in new[] { "_topText", "_bottomText" })
                    {
                        var label = new GameObject(text).AddComponent<TextMeshProUGUI>();
                        label.gameObject.AddComponent<Localize>();
                        SetField(controller, text, label);
                        topText = topText ?? label;
                    }
                    SetField(controller, "_posterImage", controller.gameObject.AddComponent<Image>());
                    return controller;
                }
                SetField(display, "_posters", posters);
                SetField(display, "_poster", Poster("Poster"));
                SetField(display, "_missionPoster", Poster("MissionPoster"));
                SetField(display, "_transform", display.gameObject.AddComponent<RectTransform>());
                display.gameObject.SetActive(true);
            };
            Image logo = null;
            // The Menu scene holds a Logo image whose sprite UseAtlasReference is expected to swap
            // for the atlas sprite.
            EngineLoop.SceneBuilders["Menu"] = () =>
            {
                logo = new GameObject("Logo").AddComponent<Image>();
                logo.sprite = new Sprite { name = "Logo" };
                logo.gameObject.AddComponent<UseAtlasReference>();
            };
            var order = new List<string>();
            // Each load is logged as +name, with "obscured" added while the loading obscurer is
            // up, and each unload is logged as -.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => order.Add("+" + scene.name + (game.IsLoadingObscurerVisible ? " obscured" : ""));
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += scene => order.Add("-");
            string posterText = null;
            // The poster text is read just before the Loading scene unloads.
            game.LoadingManager.BeforeUnloadLoadingScene += (sender, args) => posterText = topText.text;
            void Load(Action start)
            {
                start();
                // Runs up to 60 frames of 0.1 s until loading ends, and fails the test if it has
                // not ended.
                for (int i = 0; i < 60 && game.LoadingManager.CurrentlyLoading; i++) EngineLoop.Step(0.1f);
                Assert.False(game.LoadingManager.CurrentlyLoading);
            }

            Load(game.LoadMenu);
            // Expected order: the current scene unloads, Loading loads while obscured, Menu loads,
            // then Loading unloads.
            Assert.Equal(new[] { "-", "+Loading obscured", "+Menu", "-" }, order);
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Loading").IsValid());
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(game.IsLoadingObscurerVisible);
            Assert.Equal("Ready", posterText);
            Assert.NotNull(logo);
            // The menu bundle is loaded, and the logo's texture is the atlas sprite's.
            Assert.True(StorageManager.IsBundleLoaded(menuBundle));
            Assert.Same(ContentManager.GetSprite("Logo").texture, logo.sprite.texture);

            Load(game.StartScavenge);
            // Loading the scavenge scene unloads the menu bundle and loads the scavenge bundle.
            Assert.False(StorageManager.IsBundleLoaded(menuBundle));
            Assert.True(StorageManager.IsBundleLoaded(scavengeBundle));
            Assert.Equal("Scavenge_start", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Load(game.LoadDeveloperMenu);
            Assert.Equal("DeveloperMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }
}
