/*
 * Builds the Menu scene from one GameData. It adds three standalone managers, then a MenuManager
 * root whose children are the options, the captain picker with one cadet per character, the three
 * menu buttons and the mission screens. Components are added through Serialized.Add, so their
 * fields are filled before they wake. Links between them are UnityEvent listeners added during the
 * build: buttons call icon Click methods, and icons call MenuManager methods or open the picker
 * through Pick.
 */
using RG.Lanterix.Common;
using RG.Lanterix.Menu;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static LanterixPlayer.Serialized;

namespace LanterixPlayer
{
    /// <summary>
    /// The Menu scene: MenuManager with its settings asset (through the options), save events and variables, the
    /// audio and mission managers, the Continue / New game / Survival buttons, the captain pick screen with a cadet icon
    /// for each character, the mission screens (carousel, description, medal counter and mission list) and SetMenuState. Screens start closed.
    /// </summary>
    public static class MenuScene
    {
        public const string Name = "Menu";

        public static void Build(GameData data)
        {
            // The music and UI groups each get one bus, and the sound-effects group gets two.
            Add<AudioManager>(Child("AudioManager"), a => a.Set("_musicBusNames", new[] { "bus:/Master/Music" })
                .Set("_sfxBusNames", new[] { "bus:/Master/SFX", "bus:/Master/Animation" }).Set("_uiBusNames", new[] { "bus:/Master/UIMenu" }));
            Add<MissionManager>(Child("MissionManager"), m => m.Set("_missionManagerData", data.MissionData).Set("_scheduler", data.Scheduler));
            Add<SetMenuState>(Child("SetMenuState")).GameState = BasePauseMenu.EGameState.Menu;

            GameObject root = Child("MenuManager");
            // Made before the picker and the icons, because their listeners bind to this
            // instance's methods.
            MenuManager menu = Add<MenuManager>(root);
            // Options is a child of the menu root and its three sliders are children of Options.
            // The menu later stores it and calls SetAllSettings from onComplete.
            OptionsManager options = Add<OptionsManager>(Child("Options", root.transform), o =>
            {
                o.settings = data.SettingsAsset;
                o.masterSlider = Add<Slider>(Child("MasterSlider", o.transform));
                o.musicSlider = Add<Slider>(Child("MusicSlider", o.transform));
                o.soundSlider = Add<Slider>(Child("SoundSlider", o.transform));
            });

            // Created inactive. Pick activates it when New game or Survival is pressed.
            GameObject pickScreen = Child("PickAstrocitizen", root.transform, false);
            PickAstrocitizen pick = Add<PickAstrocitizen>(pickScreen, p =>
            {
                // Each of the three game modes gets its own localization term.
                p.normal = "Menu/NewGame"; p.survival = "Menu/Survival"; p.tutorial = "Menu/Tutorial";
                p.title = Add<TextMeshProUGUI>(Child("Title", pickScreen.transform));
                p.onStartNewGame.AddListener(menu.StartNewGame);
                p.onStartSurvival.AddListener(menu.StartSurvival);
            });
            // Add invokes its fill before returning, so the lambda reads this iteration's i. It
            // pairs Characters[i] with CharactersAvailable[i].
            for (int i = 0; i < data.Characters.Length; i++)
            {
                GameObject cadet = Child("Cadet" + data.Characters[i].name, pickScreen.transform);
                CadetIcon icon = Add<CadetIcon>(cadet, c =>
                {
                    c.image = Add<Image>(cadet);
                    c.nameText = Add<TextMeshProUGUI>(Child("Name", cadet.transform));
                    c.character = data.Characters[i];
                    c.isCharAvailable = data.CharactersAvailable[i];
                    c.allCharacters = data.CharacterList;
                    c.Set("previousCaptain", data.PreviousCaptain);
                });
                // The cadet's own Button calls SetCaptain on the icon on the same object.
                Add<Button>(cadet).onClick.AddListener(icon.SetCaptain);
            }
            // Continue calls ContinueGame directly. New game and Survival only open the picker,
            // each with its mode.
            IconManager continueIcon = Icon<IconManager>("Continue", root, menu.ContinueGame);
            IconManagerNewGameClick newGame = Icon<IconManagerNewGameClick>("NewGame", root, () => Pick(pick, EGameModes.Classic));
            // The New game icon reads tutorialCompleted, and its OnClickTutorial event leads to
            // the menu's LoadTutorial.
            newGame.Set("tutorialCompleted", data.TutorialCompleted);
            Get<UnityEngine.Events.UnityEvent>(newGame, "OnClickTutorial").AddListener(menu.LoadTutorial);
            Icon<IconManager>("Survival", root, () => Pick(pick, EGameModes.Survival));

            // Assigned after every icon and the options exist, since the menu holds references to
            // them.
            menu.itsTutorial = data.ItsTutorial;
            menu.tutorialCompleted = data.TutorialCompleted;
            menu.continueAvailable = data.ContinueAvailable;
            menu.onlySurvival = data.OnlySurvival;
            menu.menuFirstTime = data.MenuFirstTime;
            menu.gameSaveEvent = data.GameSave;
            menu.continueIconManager = continueIcon;
            menu.newGameIconManager = newGame;
            menu.optionsManager = options;
            menu.onComplete.AddListener(options.SetAllSettings);
            menu.Set("_characterList", data.CharacterList).Set("_survivalMission", data.SurvivalMission);

            Missions(data, root);
        }

        /// <summary>
        /// Activating first lets the picker's Awake and OnEnable run, as Unity does on activation,
        /// before SetGameMode receives the mode's integer value.
        /// </summary>
        static void Pick(PickAstrocitizen pick, EGameModes mode)
        {
            pick.gameObject.SetActive(true);
            pick.SetGameMode((int)mode);
        }

        /// <summary>
        /// Makes the object that name plus "Button" gives, such as "ContinueButton", with a Label
        /// child. The button is the icon's only selectable, and its disabled text is mid grey (128,
        /// 128, 128). A press goes from the Button to the icon's Click, and the icon's OnClick then
        /// runs the given action.
        /// </summary>
        static T Icon<T>(string name, GameObject parent, UnityEngine.Events.UnityAction click) where T : IconManager
        {
            GameObject go = Child(name + "Button", parent.transform);
            Button button = Add<Button>(go);
            T icon = Add<T>(go, i => i.Set("TextLabel", Add<TextMeshProUGUI>(Child("Label", go.transform))).Set("Selectables", new Selectable[] { button })
                .Set("NotInteractableTextColor", new Color32(128, 128, 128, 255)));
            Get<UnityEngine.Events.UnityEvent>(icon, "OnClick").AddListener(click);
            button.onClick.AddListener(icon.Click);
            return icon;
        }

        /// <summary>The mission screens: the carousel of five slots, the description with its goals and start button,
        /// the medal counter, and the plain mission list whose buttons load a mission.</summary>
        static void Missions(GameData data, GameObject root)
        {
            GameObject screen = Child("Missions", root.transform, false);
            // Five slots, indexes 0 to 4. Each has an inactive Locked child, a mission image, a
            // medal image and a medal count.
            var slots = new MissionSlotController[5];
            for (int i = 0; i < slots.Length; i++)
            {
                GameObject slot = Child("MissionSlot" + i, screen.transform);
                slots[i] = Add<MissionSlotController>(slot, s => s.Set("_lockedMission", Child("Locked", slot.transform, false))
                    .Set("_missionImage", Add<Image>(Child("Image", slot.transform))).Set("_medalImage", Add<Image>(Child("Medal", slot.transform)))
                    .Set("_medalCount", Add<TextMeshProUGUI>(Child("MedalCount", slot.transform))));
            }
            Add<MissionPanelController>(screen, p => p.Set("_missionSlotControllers", slots).Set("_missionManagerData", data.MissionData)
                .Set("_missionTitle", Add<TextMeshProUGUI>(Child("Title", screen.transform))));
            // The counter shows the shared Medal with its current and maximum amounts in two text
            // children.
            GameObject counter = Child("MedalCounter", screen.transform);
            Add<MedalCounterController>(counter, c => c.Set("_medal", data.Medal).Set("_medalImage", Add<Image>(counter))
                .Set("_currentAmount", Add<TextMeshProUGUI>(Child("Current", counter.transform))).Set("_maxAmount", Add<TextMeshProUGUI>(Child("Max", counter.transform))));

            GameObject description = Child("MissionDescription", root.transform, false);
            GameObject goals = Child("Goals", description.transform);
            // The description panel reads from slots[2], the middle of the five slots.
            Add<MissionDescriptionPanelController>(description, p => p.Set("_missionSlot", slots[2])
                .Set("_missionTitle", Add<TextMeshProUGUI>(Child("Title", description.transform)))
                .Set("_missionDescription", Add<TextMeshProUGUI>(Child("Description", description.transform)))
                .Set("_missionGoalsHolder", goals.transform).Set("_missionGoalPrefab", GoalPrefab())
                .Set("_startButton", Add<Button>(Child("StartButton", description.transform))).Set("_survivalSaveEvent", data.GameSave)
                .Set("_characterList", data.CharacterList).Set("_onlySurvival", data.OnlySurvival).Set("_previousCaptain", data.PreviousCaptain)
                .Set("_mainObjectiveTerm", new I2.Loc.LocalizedString("Menu/MainObjective"))
                .Set("_challengeObjectiveTerm", new I2.Loc.LocalizedString("Menu/ChallengeObjective")));
            // Looks up the description panel added on this same object in the call above.
            Add<MissionChangeController>(description, c => c.Set("_missionDescriptionPanel", description.GetComponent<MissionDescriptionPanelController>())
                .Set("_missionManagerData", data.MissionData));

            GameObject list = Child("MissionList", root.transform, false);
            // The list object is its own container. The button prefab carries a Button, a Text
            // label and LoadMission.
            Add<TemporaryMisionList>(list, l => l.Set("_missionList", data.MissionList).Set("_container", list).Set("_gameData", data.GameSave)
                .Set("_characterList", data.CharacterList).Set("_onlySurvival", data.OnlySurvival).Set("_buttonPrefab", EngineLoop.CreatePrefab("MissionButton", b =>
                {
                    Add<Button>(b);
                    Add<Text>(Child("Label", b.transform));
                    Add<LoadMission>(b);
                })));
        }

        /// <summary>
        /// Makes a new goal prefab on each call. Both medal images sit on their own child objects,
        /// and those objects are passed as well.
        /// </summary>
        static GameObject GoalPrefab() => EngineLoop.CreatePrefab("MissionGoal", go =>
        {
            GameObject main = Child("MainMedal", go.transform), secondary = Child("SecondaryMedal", go.transform);
            Add<MissionGoalController>(go, g => g.Set("_medalImageMain", Add<Image>(main)).Set("_medalImageSecondary", Add<Image>(secondary))
                .Set("_medalImageMainGameObject", main).Set("_medalImageSecondaryGameObject", secondary)
                .Set("_goalName", Add<TextMeshProUGUI>(Child("Name", go.transform))));
        });
    }
}
