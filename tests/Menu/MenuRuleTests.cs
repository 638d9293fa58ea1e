/*
 * Checks, one scenario per test, the rules behind the menu: language and display options, saved
 * settings and keyboard layouts, pausing, global statistics, menu entries, scene loading and
 * save-backed tooltips. Each test builds only the components it needs on the MenuWorld base and
 * fills private fields through SetField. It then activates the objects so their startup code runs,
 * and drives public methods or EngineLoop steps. Finally it asserts on engine state, FMOD buses,
 * logs and errors. The language and resolution tests put back the environment variable and the
 * monitor resolution list they change.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using I2.Loc;
using RG.Lanterix;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Menu;
using RG.Lanterix.Survival;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanterix.Tests.Menu
{
    /// <summary>The rules and branches the menu's jobs rest on.</summary>
    public class MenuRuleTests : MenuWorld
    {
        /// <summary>
        /// Gives an OptionsManager a settings asset whose runtimeData is the given JSON, so each
        /// test states only the settings it cares about.
        /// </summary>
        static OptionsManager Options(string settingsJson = "{}")
        {
            OptionsManager options = Held<OptionsManager>();
            options.settings = Data<SettingsSO>("{\"runtimeData\":" + settingsJson + "}");
            return options;
        }

        [Fact]
        public void TheSteamLanguageWinsOnlyWhenItChangedAndIsMappedToTheI2Name()
        {
            // Steam last reported english and the player chose Polish; with no Steam language set
            // at startup, the saved Polish choice stays in force.
            OptionsManager options = Options("{\"previousSteamLanguage\":\"english\",\"currentLanguage\":\"Polish\"}");
            options.gameObject.SetActive(true);
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);

            // brazilian differs from the stored english, so SetAllSettings must take it, map it to
            // the I2 name Portuguese and record it as the new previous Steam language.
            Environment.SetEnvironmentVariable("LANTERIX_STEAM_LANGUAGE", "brazilian");
            options.SetAllSettings();
            // Cleared at once so later tests start without a Steam language.
            Environment.SetEnvironmentVariable("LANTERIX_STEAM_LANGUAGE", null);
            Assert.Equal("Portuguese", options.settings.runtimeData.currentLanguage);
            Assert.Equal("Portuguese", options.settings.runtimeData.previousSteamLanguage);
            // The mapped language is kept in both fields even though Portuguese is also reported
            // as unsupported.
            Assert.Contains("Language Portuguese is not supported.", Errors);
        }

        [Fact]
        public void ResolutionsAreListedOncePerSizeAndStepWithWrapWhileQualityAndFullScreenFollowTheirControls()
        {
            // The real list is kept and written back at the end, since Screen.resolutions is
            // shared by every test.
            Resolution[] monitor = Screen.resolutions;
            // Three entries but two sizes: 1920 x 1080 appears at 60 and 144 Hz and must be listed
            // once, so stepping +1 from it wraps round to 1280 x 720 and -1 comes back.
            Screen.resolutions = new[]
            {
                new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 144 },
            };
            Screen.SetResolution(1920, 1080, true);
            // Starting at the last quality level makes the next step wrap to level 0.
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1, true);
            OptionsManager options = Options();
            options.currentResolutionLabels = new GameObject().AddComponent<TextMeshProUGUI>();
            options.currentQualityLabel = new GameObject().AddComponent<TextMeshProUGUI>();
            // One localized label per quality level, Quality0, Quality1 and so on, so the label
            // shows which level is active.
            var qualities = new LocalizedString[QualitySettings.names.Length];
            for (int i = 0; i < qualities.Length; i++) qualities[i] = "Quality" + i;
            SetField(options, "qualityLocales", qualities);
            options.fullscreenToggle = new GameObject().AddComponent<Toggle>();
            options.toggleOn = new GameObject("On");
            options.toggleOff = new GameObject("Off");
            // Activation reads the current screen, so the label and the On marker reflect the
            // full-screen 1920 x 1080 set above.
            options.gameObject.SetActive(true);
            Assert.Equal("1920 x 1080", options.currentResolutionLabels.text);
            Assert.True(options.toggleOn.activeSelf);

            options.ChangeResolution(1);
            Assert.Equal("1280 x 720", options.currentResolutionLabels.text);
            Assert.Equal(1280, Screen.width);
            options.ChangeResolution(-1);
            Assert.Equal(1080, Screen.height);
            // Of the two 1920 x 1080 entries, the one applied is the 144 Hz mode.
            Assert.Contains("setting resolution 1920 x 1080 @ 144Hz", Logs);

            options.UpdateNextQuality();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal("Quality0", options.currentQualityLabel.text);

            // The toggle's state drives UpdateToggleFullscreen, which also swaps the On and Off
            // markers.
            options.fullscreenToggle.isOn = false;
            options.UpdateToggleFullscreen();
            Assert.False(Screen.fullScreen);
            Assert.True(options.toggleOff.activeSelf);
            // Restores full-screen 1920 x 1080 for later tests.
            Screen.SetResolution(1920, 1080, true);
            Screen.resolutions = monitor;
        }

        [Fact]
        public void SettingsMissingFromTheSaveKeepTheirDefaultsAndTheDefaultLayoutIsFoundByItsLowerCaseName()
        {
            // A save holding only masterVolume must leave musicVolume at 0.5 and keyboardMap at
            // default.
            var settings = Data<SettingsSO>();
            settings.Deserialize("{\"masterVolume\":0.2}");
            Assert.Equal(0.2f, settings.runtimeData.masterVolume);
            Assert.Equal(0.5f, settings.runtimeData.musicVolume);
            Assert.Equal("default", settings.runtimeData.keyboardMap);

            var maps = ReInput.players.GetPlayer(0).controllers.maps;
            // Keyboard layouts 0 and 1 of category 3; the first is loaded disabled so the test can
            // see SetControlsScheme enable it.
            ControllerMap qwerty = maps.LoadMap(ControllerType.Keyboard, 0, 3, 0, false), azerty = maps.LoadMap(ControllerType.Keyboard, 0, 3, 1);
            OptionsManager options = Options();
            options.settings = settings;
            KeyboardSchema schema = Held<KeyboardSchema>();
            schema.gameObject.AddComponent<Toggle>();
            schema.map = "default";
            schema.settings = settings;
            schema.gameObject.SetActive(true);
            // A schema whose map matches the saved keyboardMap turns its toggle on when activated.
            Assert.True(schema.toggle.isOn);
            // Choosing the default schema enables the layout found under the lower-case name and
            // disables the other one.
            options.SetControlsScheme(schema);
            Assert.True(qwerty.enabled);
            Assert.False(azerty.enabled);

            // SetAllSettings must push the stored volume into the FMOD Master bus, read back here
            // to prove it.
            settings.runtimeData.masterVolume = 0.9f;
            options.SetAllSettings();
            RuntimeManager.GetBus("bus:/Master").getVolume(out float volume, out _);
            Assert.Equal(0.9f, volume);
        }

        [Fact]
        public void ThePauseMenuPausesWhenGameplayLosesFocusAndInTheMenuOnlyPausesTheAudio()
        {
            Managers();
            Cursor();
            GamepadPanel game = Add<GamepadPanel>("Game");
            PauseMenu pause = Held<PauseMenu>();
            pause.pausePanel = new GameObject("PausePanel").AddComponent<Canvas>();
            pause.restartBtn = new GameObject("Restart");
            pause.GamepadPanelPause = Add<GamepadPanelPause>();
            // GamePlay state makes a focus loss open the pause panel.
            pause.currentGameState = BasePauseMenu.EGameState.GamePlay;
            pause.gameObject.SetActive(true);
            // One step lets the menu finish starting before focus is lost.
            EngineLoop.Step();

            // Losing application focus during gameplay freezes time and hands gamepad control to
            // the pause panel, leaving the game panel not interactable.
            EngineLoop.SetFocus(false);
            EngineLoop.Step();
            Assert.Equal(0f, Time.timeScale);
            Assert.Same(pause.GamepadPanelPause, GamepadPanel.CurrentPanel);
            Assert.False(game.Interactable);
            // Cancelling the pause panel resumes time and returns control to the game panel.
            pause.GamepadPanelPause.Cancel();
            Assert.Equal(1f, Time.timeScale);
            Assert.Same(game, GamepadPanel.CurrentPanel);
            Assert.True(game.Interactable);

            // In the Menu state a toggle pauses only the Animation bus and leaves the pause panel
            // hidden.
            pause.currentGameState = BasePauseMenu.EGameState.Menu;
            pause.TogglePauseGame();
            RuntimeManager.GetBus("bus:/Master/Animation").getPaused(out bool paused);
            Assert.True(paused);
            Assert.False(pause.pausePanel.gameObject.activeSelf);
            // Restart must leave time running at 1 and start loading Scavenge_start.
            pause.Restart();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Scavenge_start", GameManager.Instance.LoadingManager.SceneBeingLoaded);

            // A second PauseMenu is destroyed during the next step with an error; the == null
            // check uses Unity's equality, which is true for destroyed objects.
            PauseMenu second = Add<PauseMenu>();
            EngineLoop.Step();
            Assert.True(second == null);
            Assert.Contains("Other pause menu on scene", Errors);
        }

        [Fact]
        public void GlobalStatsAreFrozenDuringTheTutorialAndUnknownStatsAreIgnored()
        {
            // The statistics list knows only ScavengedSoups, so any other name must be rejected.
            var stats = Data<GlobalStats>();
            SetField(stats, "_globalStats", Data<GlobalStatsList>("{\"_variables\":[\"ScavengedSoups\"],\"_list\":[]}"));
            stats.ResetData();
            MissionManager missions = Held<MissionManager>();
            SetField(missions, "_missionManagerData", Data<MissionManagerData>());
            missions.gameObject.SetActive(true);
            StatsManager manager = Held<StatsManager>();
            SetField(manager, "_globalStats", stats);
            SetField(manager, "_saveEvent", SaveEvent("game"));
            // The tutorial flag starts true, so the first addition of 5 must leave the count at 0.
            var tutorial = Data<GlobalBoolVariable>("{\"Value\":true}");
            SetField(manager, "_isTutorial", tutorial);
            manager.gameObject.SetActive(true);

            manager.AddGlobalData("ScavengedSoups", 5);
            Assert.Equal(0, manager.GetGlobalData("ScavengedSoups"));
            // With the tutorial over the same call counts, 0 + 5 giving 5, while Unknown stays 0
            // and logs an error.
            tutorial.Value = false;
            manager.AddGlobalData("ScavengedSoups", 5);
            manager.AddGlobalData("Unknown", 5);
            Assert.Equal(5, manager.GetGlobalData("ScavengedSoups"));
            Assert.Equal(0, manager.GetGlobalData("Unknown"));
            Assert.Contains("There is no key Unknown in global statistics", Errors);
        }

        [Fact]
        public void ADisabledMenuEntryIgnoresSelectionAndClicksAndSelectFiresOncePerSelection()
        {
            IconManager icon = Held<IconManager>();
            // Counters record how many times the entry's select and click events fire.
            int selected = 0, clicked = 0;
            var onSelect = new UnityEngine.Events.UnityEvent();
            onSelect.AddListener(() => selected++);
            var onClick = new UnityEngine.Events.UnityEvent();
            onClick.AddListener(() => clicked++);
            SetField(icon, "OnSelect", onSelect);
            SetField(icon, "OnDeselect", new UnityEngine.Events.UnityEvent());
            SetField(icon, "OnClick", onClick);
            var button = new GameObject().AddComponent<Button>();
            // The button is the entry's only selectable, so SetNotInteractable must turn it off.
            SetField(icon, "Selectables", new Selectable[] { button });
            icon.gameObject.SetActive(true);

            // Two selections in a row fire OnSelect once; after Deselect the next Select fires
            // again, giving 2, and Click adds 1.
            icon.Select();
            icon.Select();
            icon.Deselect();
            icon.Select();
            icon.Click();
            Assert.Equal(2, selected);
            Assert.Equal(1, clicked);

            // Once not interactable, Deselect, Select and Click leave the counters at 2 and 1, so
            // the guard is not just the repeated-selection check.
            icon.SetNotInteractable();
            icon.Deselect();
            icon.Select();
            icon.Click();
            Assert.Equal(2, selected);
            Assert.Equal(1, clicked);
            Assert.False(button.interactable);
        }

        [Fact]
        public void TheLoadingManagerRefusesASecondLoadWhileOneRuns()
        {
            // The developer menu load is still running when LoadMenu is called, so the second
            // request is refused and the scene being loaded stays DeveloperMenu.
            GameManager game = Managers();
            game.LoadDeveloperMenu();
            game.LoadMenu();
            Assert.Equal("DeveloperMenu", game.LoadingManager.SceneBeingLoaded);
            Assert.Contains("Loading can't be started because there is already one ongoing.", Errors);
        }
    
        [Fact]
        public void ATooltipTermTravelsWithTheGameSaveAndAClickTooltipShowsItUntilItsTimeRunsOut()
        {
            Cursor();
            // The term starts as UI/Day under the save key tooltipTerm_door.
            var term = Data<TooltipTerm>("{\"_guid\":\"tooltipTerm_door\",\"_initialTerm\":{\"mTerm\":\"UI/Day\"}}");
            term.SaveEvent = SaveEvent("game");
            // Registering ties the term to the game save event, so that event can collect, reset
            // and restore it.
            term.Register();
            Assert.Equal("UI/Day", term.Term.mTerm);
            term.Term = "UI/Ready";
            // The snapshot is taken after the change to UI/Ready; ResetGame then puts the initial
            // UI/Day back.
            string saved = term.SaveEvent.CollectData();
            term.SaveEvent.ResetGame();
            Assert.Equal("UI/Day", term.Term.mTerm);
            // Loading the snapshot and sending it out restores UI/Ready.
            term.SaveEvent.SetLoadedData(saved);
            term.SaveEvent.SendData();
            Assert.Equal("UI/Ready", term.Term.mTerm);

            // A hidden tooltip with a localized text handler, which the door shows when clicked.
            var tooltip = new GameObject("Tooltip").AddComponent<RectTransform>();
            var text = tooltip.gameObject.AddComponent<TextMeshProUGUI>();
            text.gameObject.AddComponent<Localize>();
            SetField(tooltip.gameObject.AddComponent<VisualsTooltipContentHandler>(), "_text", text);
            tooltip.gameObject.SetActive(false);
            TooltipController door = Held<TooltipController>("Door");
            door.gameObject.AddComponent<VisualsTooltipContent>().TooltipTerm = term;
            // Private fields the controller needs when built in code, with an empty tag list and a
            // default pivot override.
            SetField(door, "_tooltipFlow", 0);
            SetField(door, "_tooltipRectTransform", tooltip);
            SetField(door, "_tooltipTags", new List<TooltipTag>());
            SetField(door, "_gamepadTooltipPivotOverride", new TooltipPivotOverride());
            door.gameObject.SetActive(true);
            // One step lets the controller start before it receives the click.
            EngineLoop.Step();

            ((UnityEngine.EventSystems.IPointerClickHandler)door).OnPointerClick(null);
            // The click shows the tooltip with the term's localized text, Ready for UI/Ready.
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Equal("Ready", text.text);
            // After 2 s the tooltip is still shown and after 4 s in all it is hidden, so its time
            // runs out between the two.
            EngineLoop.Step(2f);
            Assert.True(tooltip.gameObject.activeSelf);
            EngineLoop.Step(2f);
            Assert.False(tooltip.gameObject.activeSelf);

            // An empty term makes the tooltip content report itself invalid.
            term.Term = string.Empty;
            Assert.False(door.GetComponent<VisualsTooltipContent>().IsValid());
        }
    }
}
