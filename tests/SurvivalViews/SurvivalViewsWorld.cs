/*
 * Builds, for each test, a separate engine state and data folder, plus hand-wired copies of the
 * Survival and EndOfGame scene objects that the tests drive. Data assets are made through Data and
 * filled with Set before a scene loads. Each Build method hands LoadScene a builder closure, which
 * LoadScene stores under the scene name before loading that scene and then stepping the engine
 * once. Errors and exceptions logged through EngineLoop go into Errors, except those logged while
 * Data creates an asset. Dispose resets the engine loop again and removes the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Lanterix.Tests.SurvivalViews
{
    /// <summary>A fresh engine for each test with its data folder, and the parts of the Survival and EndOfGame scenes
    /// the jobs use (event view and starlog, the ship's systems view, the ending), built as the scenes hold them.</summary>
    public abstract class SurvivalViewsWorld : IDisposable
    {
        /// <summary>
        /// Holds the texts of Error and Exception logs gathered by the handler the constructor
        /// adds; Warning and plain Log entries are never added.
        /// </summary>
        protected readonly List<string> Errors = new List<string>();
        /// <summary>
        /// True only while Data runs CreateInstance. It is static because Data is static, so one
        /// flag is shared by every world object, and the log handler reads it to skip what an
        /// asset's OnEnable logs.
        /// </summary>
        static bool _creating;
        /// <summary>
        /// A folder for this instance inside the temp path. Guid format "N" gives 32 hex digits
        /// with no hyphens. The folder is not created here.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "survival-views-tests", Guid.NewGuid().ToString("N"));

        protected SurvivalData Day;
        protected EndOfDayListenerList Eod;
        protected ActiveDecksListenerList Decks;
        protected ExpeditionData Expedition;
        protected EventTagList Tags;
        protected EventView EventView;
        protected ChoiceCardsController Cards;
        protected ChoiceCardController[] Card;
        protected StarlogView Starlog;
        protected ReportPanelController Report;
        protected DayInfoController DayInfo;
        protected LanterixEventManager Events;
        protected Scheduler Scheduler;
        protected KnobController Knob;
        protected StarlogPanelController[] Panels;
        protected Transform EventHolder, ReportHolder;
        protected GameObject GreenLight, EventPaper;

        protected SurvivalViewsWorld()
        {
            // Order matters: the loop is reset first, then the data path variable points at this
            // world's folder, and only then is the log handler attached.
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("LANTERIX_DATA_PATH", _folder);
            EngineLoop.Logged += (text, stack, type) => { if (!_creating && (type == LogType.Error || type == LogType.Exception)) Errors.Add(text); };
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            // Deletion is recursive and is skipped when the folder was never created, so a test
            // that wrote no data still disposes without an exception.
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>A data asset; what its OnEnable logs is not counted, since an asset made in code has no fields yet
        /// (no save event) when it is enabled, unlike a loaded one.</summary>
        protected static T Data<T>(string json = null) where T : ScriptableObject
        {
            // The flag brackets only CreateInstance, so logs raised later, by FromJsonOverwrite or
            // by the caller's Set calls, still count as errors.
            _creating = true;
            T data = ScriptableObject.CreateInstance<T>();
            _creating = false;
            // Fields named in json are overwritten and all others keep their defaults; for example
            // "{\"CurrentDay\":1}" gives a SurvivalData whose CurrentDay is 1. A null json skips
            // this step.
            if (json != null) JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        /// <summary>The serialized fields a scene or asset holds, set as the engine's loader does.</summary>
        protected static T Set<T>(T target, string field, object value) => LanterixPlayer.Serialized.Set(target, field, value);

        /// <summary>
        /// Creates a new GameObject holding one added component of type T and returns that
        /// component.
        /// </summary>
        protected static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            // Passing false to SetParent keeps the object's local position, rotation and scale
            // rather than its world ones; with no parent the object stays at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        protected static GameObject Child(string name, Transform parent = null) => Add<Transform>(name, parent).gameObject;

        /// <summary>A body part under parent, which registers with the nearest CharacterBody when it wakes.</summary>
        protected static GameObject BodyPart(string name, Transform parent, BodyPartType type, int priorityModifier, params CharacterStatus[] required)
        {
            var part = Add<SpriteRenderer>(name, parent).gameObject;
            // The CharacterBodyPart is built inside-out, setting type, then required statuses,
            // then priority modifier, before it is stored in the initializer's _data.
            Set(part.AddComponent<CharacterBodyPartInitializer>(), "_data",
                Set(Set(Set(new CharacterBodyPart(), "_bodyPartType", type), "_requiredStatuses", required), "_priorityModifier", priorityModifier));
            return part;
        }

        /// <summary>Loads the scene that build fills; its scripts wake after build returns.</summary>
        protected static void LoadScene(string name, Action build)
        {
            // The builder is stored under the scene name before the load request, and a later call
            // with the same name replaces the earlier builder. Step is called once, before this
            // method returns.
            EngineLoop.SceneBuilders[name] = build;
            SceneManager.LoadScene(name);
            EngineLoop.Step();
        }

        /// <summary>A GameManager with its raycast catcher, which the window views switch.</summary>
        protected static GameManager Game()
        {
            GameManager game = Add<GameManager>("GameManager");
            // The raycast catcher is a child of the GameManager object and carries an Image beside
            // its RaycastCatcher component.
            Add<Image>("RaycastCatcher", game.transform).gameObject.AddComponent<RaycastCatcher>();
            return game;
        }

        /// <summary>
        /// The prefab is named after the content type, e.g. "TopTextContent". The TextMeshProUGUI
        /// is added before the content component, so it is already on the object when that
        /// component is added.
        /// </summary>
        static T ContentPrefab<T>() where T : EventContent => EngineLoop.CreatePrefab(typeof(T).Name, go => { go.AddComponent<TextMeshProUGUI>(); go.AddComponent<T>(); }).GetComponent<T>();

        /// <summary>The event view with its four cards, the starlog with its day pages, the event manager, and the scheduler
        /// that runs each day's event (its day starts at the next frame), on day 1.</summary>
        protected void BuildEventScene(Action more = null)
        {
            // All data assets are made before the scene loads, so the builder closure wires the
            // same instances into every view. Day starts at CurrentDay 1, the tag and deck lists
            // start empty, and the deck list points at that tag list.
            Day = Data<SurvivalData>("{\"CurrentDay\":1}");
            Eod = Data<EndOfDayListenerList>();
            Tags = Set(Data<EventTagList>(), "_eventTags", new List<EventTag>());
            Decks = Set(Set(Data<ActiveDecksListenerList>(), "_activeDecks", new List<Deck>()), "_eventTagList", Tags);
            Expedition = Set(Data<ExpeditionData>(), "_runtimeData", new ExpeditionRuntimeData());
            Scheduler = Set(Data<Scheduler>(), "_survivalData", Day);
            LoadScene("Survival", () =>
            {
                Game();
                Set(Set(Add<SchedulerManager>("Scheduler"), "_scheduler", Scheduler), "_endOfDayListenerList", Eod);
                EventView = Add<EventView>("EventView");
                Cards = Add<ChoiceCardsController>("Cards", EventView.transform);
                Card = new ChoiceCardController[4];
                // Four cards, each with its own Image and Button and a link back to the shared
                // controller. The controller then receives the same array, so Card[i] in a test is
                // the controller's card at index i.
                for (int i = 0; i < 4; i++)
                {
                    Card[i] = Add<ChoiceCardController>("Card" + i, Cards.transform);
                    Set(Set(Set(Card[i], "_imageRenderer", Card[i].gameObject.AddComponent<Image>()), "_selectable", Card[i].gameObject.AddComponent<Button>()), "_choiceCardsController", Cards);
                }
                Set(Set(Set(Cards, "_choiceCards", Card), "_data", Day), "_acceptButton", Add<Button>("Accept", Cards.transform));
                EventHolder = Child("Content", EventView.transform).transform;
                GreenLight = Child("Green"); EventPaper = Child("Paper");
                Set(Set(Set(Set(EventView, "_choiceCardsController", Cards), "_contentHolder", EventHolder), "_scrollSlider", Add<Slider>("Scroll")), "_greenLightEvent", GreenLight);
                // RedLightEndOfDay and YellowLightOfEndDay are passed without the leading
                // underscore the other field names have, as those fields are named.
                Set(Set(Set(Set(EventView, "_eventPaper", EventPaper), "RedLightEndOfDay", Child("Red")), "YellowLightOfEndDay", Child("Yellow")), "_yellowLightEvent", Child("YellowEvent"));

                Starlog = Add<StarlogView>("Starlog");
                Report = Add<ReportPanelController>("Report", Starlog.transform);
                DayInfo = Add<DayInfoController>("DayInfo", Starlog.transform);
                ReportHolder = Child("Pages", Report.transform).transform;
                // The report panel and day info refer to each other, through _dayInfoController
                // here and _reportPanelController on DayInfo below, so both objects are created
                // before either is wired.
                Set(Set(Set(Set(Report, "_contentHolder", ReportHolder), "_dayPrefab", EngineLoop.CreatePrefab("Day")), "_textIconGroup", EngineLoop.CreatePrefab("Group")), "_dayInfoController", DayInfo);
                Set(Set(Report, "_survivalData", Day), "_topTextContent", ContentPrefab<TopTextContent>());
                Set(Set(Set(Set(DayInfo, "_survivalData", Day), "_dayTextTerm", new I2.Loc.LocalizedString("Day {0}")), "_dayText", Add<TextMeshProUGUI>("DayText", DayInfo.transform)), "_reportPanelController", Report);
                Set(Set(DayInfo, "_dayForwardButton", Add<Button>("Forward", DayInfo.transform)), "_dayBackwardButton", Add<Button>("Back", DayInfo.transform));
                Set(Set(Set(Set(Starlog, "_dayInfoController", DayInfo), "_reportPanelController", Report), "_contentSlider", Add<Slider>("StarlogScroll")), "_survivalData", Day);
                Knob = Add<KnobController>("Knob", Starlog.transform);
                Panels = new StarlogPanelController[4];
                var toggles = new Toggle[4];
                for (int i = 0; i < 4; i++)
                {
                    // Index i ties each panel, toggle and knob slot together: panel i gets panel
                    // type (EStarlogPanelType)i, so the enum's values 0 to 3 map to panels 0 to 3,
                    // and toggle i's KnobToggle carries _knobIndex i.
                    Panels[i] = Set(Add<StarlogPanelController>("Panel" + i, Starlog.transform), "_panelType", (EStarlogPanelType)i);
                    toggles[i] = Add<Toggle>("Toggle" + i, Knob.transform);
                    Set(toggles[i].gameObject.AddComponent<GlowController>(), "_image", toggles[i].gameObject.AddComponent<Image>());
                    KnobToggle knobToggle = Set(Set(Set(Set(toggles[i].gameObject.AddComponent<KnobToggle>(), "_knobController", Knob), "_slider", Add<Slider>("Slider")), "_knobIndex", i), "_toggle", toggles[i]);
                    // Changing toggle i's value calls its KnobToggle's OnValueChange through this
                    // listener, which is added at runtime.
                    toggles[i].onValueChanged.AddListener(knobToggle.OnValueChange);
                }
                Set(Set(Set(Set(Knob, "_endOfDayListenerList", Eod), "_starlogPanels", Panels), "_dayInfoController", DayInfo), "_toggles", toggles);
                Set(Set(Knob, "_knobButton", Knob.transform), "_soundEmitter", Knob.gameObject.AddComponent<OnUIClickedSoundPlayer>());
                Add<UnityEngine.EventSystems.EventSystem>("EventSystem");

                // The event manager is wired last, since it takes the event view, starlog and
                // report created above.
                Events = Add<LanterixEventManager>("EventManager");
                Set(Set(Set(Set(Events, "_eventView", EventView), "_starlogView", Starlog), "_reportPanelController", Report), "_textContentPrefab", ContentPrefab<TextContent>());
                Set(Set(Set(Set(Events, "_topTextContentPrefab", ContentPrefab<TopTextContent>()), "_listenerList", Decks), "_endOfDayListenerList", Eod), "_survivalData", Day);
                Set(Set(Events, "_yesIcon", new Sprite()), "_noIcon", new Sprite());
                Set(Events, "_spriteContentPrefab", EngineLoop.CreatePrefab("Picture", go =>
                    Set(Set(go.AddComponent<SpriteContent>(), "_image", go.AddComponent<Image>()), "_horizontalLayoutGroup", go.AddComponent<HorizontalLayoutGroup>())).GetComponent<SpriteContent>());
                Set(Events, "_choiceSummaryEventContent", EngineLoop.CreatePrefab("Summary", go =>
                {
                    // The choice summary prefab holds one Image per card slot, four in all, the
                    // same count as the choice cards.
                    var images = new Image[4];
                    for (int i = 0; i < 4; i++) images[i] = Add<Image>("Choice" + i, go.transform);
                    Set(go.AddComponent<ChoiceSummaryEventContent>(), "_choices", images);
                }).GetComponent<ChoiceSummaryEventContent>());
                // The SaveEvent asset comes from Data, so anything its OnEnable logs is not
                // counted as an error.
                Set(Set(Events, "_saveEvent", Data<RG.Core.SaveSystem.SaveEvent>()), "_expeditionData", Expedition);
                Set(Events, "_textIconContentPrefab", EngineLoop.CreatePrefab("Icon", go =>
                    Set(Set(go.AddComponent<TextIconContent>(), "_iconImage", go.AddComponent<Image>()), "_textMeshPro", go.AddComponent<TextMeshProUGUI>())).GetComponent<TextIconContent>());
                // The caller's extra setup runs last and still inside the builder, so it can read
                // and rewire every field assigned above.
                more?.Invoke();
            });
        }

        /// <summary>Moves the day on and runs the registered end-of-day steps, as EndOfDayManager does.</summary>
        protected void EndOfDay()
        {
            // The day is raised before the listeners are notified, so a step sees the new day:
            // from day 1 they run with CurrentDay 2.
            Day.CurrentDay++;
            // A single MoveNext advances the returned enumerator one step and nothing drives it
            // further.
            Eod.NotifyEndOfDay().MoveNext();
        }

        /// <summary>A survival event in its start state, with its tags.</summary>
        protected static SurvivalEvent Event(string name, params EventTag[] tags)
        {
            // The tags are copied into a new list, so later edits to the passed array do not reach
            // the event. ResetData runs last, after the fields and name are set.
            SurvivalEvent e = Set(Data<SurvivalEvent>(), "_tags", new List<EventTag>(tags));
            e.name = name;
            e.ResetData();
            return e;
        }

        /// <summary>A node of an event's graph, made by its own Create, with serialized fields given as name/value pairs.</summary>
        protected static T N<T>(NodeCanvas graph, params object[] fields) where T : Node
        {
            // Fields come as alternating name and value, so they need an even count: N<X>(g, "_a",
            // 1, "_b", "x") sets _a to 1 and then _b to "x" on a node made by Node.Create for
            // graph at position zero.
            T node = Node.Create<T>(Vector2.zero, graph);
            for (int i = 0; i < fields.Length; i += 2) Set(node, (string)fields[i], fields[i + 1]);
            return node;
        }

        protected static DisplayTextNode Text(NodeCanvas graph, string text) => N<DisplayTextNode>(graph, "_text", new I2.Loc.LocalizedString(text));

        /// <summary>Chains flow nodes, each one's output 0 into the next one's input 0, and ends the flow.</summary>
        protected static Node Flow(params Node[] nodes)
        {
            // Each link joins the previous node's output 0 to the next node's input 0. For nodes
            // A, B and C this makes A to B and B to C, and then a new EndFlowNode in A's canvas is
            // joined after C. At least one node is needed, since the end link reads the last one.
            for (int i = 1; i < nodes.Length; i++) nodes[i - 1].Outputs[0].ApplyConnection(nodes[i].Inputs[0]);
            nodes[^1].Outputs[0].ApplyConnection(Node.Create<EndFlowNode>(Vector2.zero, nodes[0].ParentCanvas).Inputs[0]);
            return nodes[0];
        }

        protected static SurvivalEventDeckArrayElement Entry(SurvivalEvent e, float probability) =>
            Set(Set(new SurvivalEventDeckArrayElement(), "_survivalEvent", e), "_probability", probability);

        /// <summary>A deck as a new game leaves it: deactivated.</summary>
        protected static T Deck<T>(float probability, params SurvivalEventDeckArrayElement[] events) where T : Deck
        {
            // ResetData runs only after both the probability and the event array are set.
            T deck = Set(Set(Data<T>(), "_deckProbability", probability), "_survivalEvents", events);
            deck.ResetData();
            return deck;
        }

        /// <summary>
        /// An item with default runtime data and static data whose only set field is a journal icon
        /// sprite.
        /// </summary>
        protected static Item NewItem() => Set(Set(Data<Item>(), "_runtimeData", new ItemRuntimeData()), "_staticData", Set(new ItemStaticData(), "_iconJournal", new Sprite()));

        protected EndGameData EndData;
        protected EndGameManager EndGame;
        protected Character Captain;
        protected EndGameTextId SlideText;
        /// <summary>
        /// These four are filled by the EndOfGame builder, so they stay null until that scene is
        /// built.
        /// </summary>
        protected GameObject WinPanel, LostPanel, ExitButton, NextButton;

        /// <summary>The survival managers the ending needs (end of day, missions with one stat, audio, visuals) on a
        /// planet with a captain, the EndGameManager set up by configure, and the "EndOfGame" scene the ending loads.</summary>
        protected void BuildEndGame(Action<EndGameManager> configure)
        {
            // The ending's world starts on day 7.
            Day = Data<SurvivalData>("{\"CurrentDay\":7}");
            Eod = Data<EndOfDayListenerList>();
            EndData = Set(Data<EndGameData>(), "_runtimeData", new EndGameRuntimeData());
            // The crew list that follows holds only this captain, flagged IsCaptain in its runtime
            // data.
            Captain = Set(Set(Data<Character>(), "_runtimeData", new RuntimeCharacterData { IsCaptain = true }), "_staticData", new StaticCharacterData());
            CharacterList crew = Set(Data<CharacterList>(), "_characters", new List<Character> { Captain });
            // The rats variable holds 3, so the mission's first end-game stat reads 3 through
            // Missions.
            var missions = Missions(Data<GlobalIntVariable>("{\"Value\":3}"));
            // The same asset is given to every Slide from NewSlide and to the EndOfGame scene's
            // EndGameTextController.
            SlideText = Data<EndGameTextId>("{\"_id\":\"slide\"}");
            LoadScene("Survival", () =>
            {
                GameManager game = Game();
                // The LoadingManager sits on the GameManager object, with an obscurer child whose
                // Animator is added before its LoadingObscurerController.
                Set(game.gameObject.AddComponent<LoadingManager>(), "loadingObscurerController", Add<Animator>("Obscurer", game.transform).gameObject.AddComponent<LoadingObscurerController>());
                game.gameObject.AddComponent<ContentManager>();
                // The three bus name arrays are empty, so the audio manager is given no bus names.
                Set(Set(Set(Add<AudioManager>("Audio"), "_musicBusNames", new string[0]), "_sfxBusNames", new string[0]), "_uiBusNames", new string[0]);
                DayManager();
                Set(Add<MissionManager>("Missions"), "_missionManagerData", missions);
                Add<VisualsManager>("Visuals");
                // The expedition's current planet deck is a new PlanetDeck asset with default
                // fields.
                var expedition = Set(Data<ExpeditionData>(), "_runtimeData", new ExpeditionRuntimeData { CurrentPlanetDeck = Data<PlanetDeck>() });
                EndGame = Add<EndGameManager>("EndGame");
                Set(Set(Set(Set(EndGame, "_endGameData", EndData), "_characterList", crew), "_endOfDayListenerList", Eod), "_expeditionData", expedition);
                MusicManager music = Set(Set(Set(Add<MusicManager>("Music"), "_musicBus", "bus:/Master/Music"), "_animationBus", "bus:/Master/Animation"), "_sfxBus", "bus:/Master/SFX");
                Set(Set(EndGame, "_theEndDayTitle", new I2.Loc.LocalizedString("The end")), "_musicManager", music);
                // configure runs last inside the builder, after every field above is set, so a
                // test can add or override settings on the manager.
                configure(EndGame);
            });
            // This builder is only registered here and not loaded, so the fields it assigns stay
            // unset until a load of "EndOfGame" runs it.
            EngineLoop.SceneBuilders["EndOfGame"] = () =>
            {
                EndOfGameViewManager view = Add<EndOfGameViewManager>("EndOfGameView");
                // The view gets the same EndData and crew list as the EndGameManager, because both
                // closures capture the same instances.
                Set(Set(Set(view, "_endGameData", EndData), "_characterList", crew), "_obscurerController", Add<Animator>("Obscurer", view.transform).gameObject.AddComponent<LoadingObscurerController>());
                ExitButton = Child("Exit"); NextButton = Child("Next"); WinPanel = Child("Win"); LostPanel = Child("Lost");
                Set(Set(Set(Set(view, "_previousButton", Child("Previous")), "_nextButton", NextButton), "_hideEndingButton", Child("Hide")), "_exitToMenuButton", ExitButton);
                Set(Set(Set(Set(view, "_shareToSocialButton", Child("Share")), "_endingUiCanvasGroup", Add<CanvasGroup>("EndingUi")), "_showTextButton", Add<Image>("ShowText").gameObject.AddComponent<Button>()), "_endingPanel", Child("Ending"));
                Set(Set(Set(Set(view, "_winPanel", WinPanel), "_lostPanel", LostPanel), "_statsPanel", Child("Stats")), "_dayCountPanel", Child("DayCount"));
                Set(view, "_medalPanel", Child("Medals"));
                EndGameTextController text = Add<EndGameTextController>("SlideText", view.transform);
                text.textId = SlideText;
                Set(text, "_textMesh", text.gameObject.AddComponent<TextMeshProUGUI>());
                EndOfGameStatsViewManager statsView = Add<EndOfGameStatsViewManager>("StatsView");
                // Nine slots, the same count as the stat set from Missions, but only index 0, the
                // "Rats caught" stat, gets text objects; the rest stay null.
                var names = new TextMeshProUGUI[9]; var values = new TextMeshProUGUI[9];
                names[0] = Add<TextMeshProUGUI>("StatName", statsView.transform); values[0] = Add<TextMeshProUGUI>("StatValue", statsView.transform);
                Set(Set(Set(Set(statsView, "_survivalData", Day), "_dayCountValueText", Add<TextMeshProUGUI>("Days", statsView.transform)), "_statNames", names), "_statValues", values);
            };
        }

        /// <summary>An ending slide: shows its name in the slide text, as the end-game graphs' text nodes do.</summary>
        protected class Slide : RG.Lanterix.EndGameEditor.EndGameCanvas
        {
            /// <summary>
            /// The text id DisplayText is given; NewSlide sets it to SlideText.
            /// </summary>
            public EndGameTextId Text;

            public override System.Collections.IEnumerator Run()
            {
                // Shows the slide's own asset name through the EndOfGameViewManager instance, then
                // the run ends at once since nothing is yielded.
                EndOfGameViewManager.Instance.DisplayText(Text, name);
                yield break;
            }
        }

        protected Slide NewSlide(string name)
        {
            // Made through Data, so anything the slide's OnEnable logs is not counted.
            Slide slide = Data<Slide>();
            slide.name = name; slide.Text = SlideText;
            return slide;
        }

        /// <summary>The EndOfDayManager's registrations (lamps, rationing visuals) without its day sequence, which Start runs.</summary>
        protected void DayManager(ComputerLampsListenerList lamps = null)
        {
            EndOfDayManager endOfDay = Add<EndOfDayManager>("EndOfDay");
            // Disabled right after it is added, inside the builder, so Start and the day sequence
            // it runs do not start, while the data and listener lists below are still set.
            endOfDay.enabled = false;
            endOfDay.Data = Day; endOfDay.ListenerList = Eod;
            // When no lamp list is passed a fresh one is made; BuildShip passes its own, so the
            // crafting view and this manager share one list.
            endOfDay.ComputerLampsListenerList = lamps ?? Data<ComputerLampsListenerList>();
            endOfDay.RationingListenerList = Data<RationingListenerList>();
        }

        protected CraftingData Station;
        protected ConsumableRemedium Food;
        protected Item Wrench;
        protected GameObject[] StationLevels, StationLamps, Rations, ShelfDoors, WrenchNormal, WrenchDamaged;
        protected GameObject OpenRation;

        static GameObject[] Children(string name, int count, Transform parent = null)
        {
            var all = new GameObject[count];
            // Each name gets its index appended, so Children("Lamp", 3) makes Lamp0, Lamp1 and
            // Lamp2, in that order.
            for (int i = 0; i < count; i++) all[i] = Child(name + i, parent);
            return all;
        }

        /// <summary>The ship on the systems view: the crafting station with its level objects and lamps (green, yellow, red),
        /// the food shelf with nine rations over the left shelf's doors, and a wrench of level 2 shown by ItemVisibility.</summary>
        protected void BuildShip()
        {
            Day = Data<SurvivalData>("{\"CurrentDay\":1}");
            Eod = Data<EndOfDayListenerList>();
            var lamps = Data<ComputerLampsListenerList>();
            EndData = Set(Data<EndGameData>(), "_runtimeData", new EndGameRuntimeData());
            // The station's max level is 3, the same count as its three level objects.
            Station = Set(Set(Data<CraftingData>(), "_staticData", Set(new CraftingStaticData(), "_maxLevel", 3)), "_runtimeData", new CraftingRuntimeData());
            // Food holds 4.5, and the wrench below is at level 2 and available; all are made
            // before the scene so the builder can wire them.
            Food = Set(Data<ConsumableRemedium>(), "_runtimeData", new ConsumableRuntimeData { Amount = 4.5f });
            Wrench = Set(Data<Item>(), "_runtimeData", new ItemRuntimeData { Level = 2, IsAvailable = true });
            LoadScene("Survival", () =>
            {
                DayManager(lamps);
                // This EndGameManager has _checkCaptainStatusForEndgameCondition set to false and
                // no crew list.
                Set(Set(Set(Add<EndGameManager>("EndGame"), "_endGameData", EndData), "_endOfDayListenerList", Eod), "_checkCaptainStatusForEndgameCondition", false);
                CraftingSystemView view = Add<CraftingSystemView>("CraftingSystem");
                StationLevels = Children("Level", 3, view.transform);
                StationLamps = Children("Lamp", 3, view.transform);
                var lampSet = new SystemView.Lamps();
                string[] lampFields = { "_green", "_yellow", "_red" };
                // The lamp fields are filled in the order green, yellow, red, so StationLamps[0]
                // is green, [1] yellow and [2] red.
                for (int i = 0; i < 3; i++) Set(lampSet, lampFields[i], Set(new SystemView.Lamps.Lamp(), "_lamp", StationLamps[i]));
                Set(Set(Set(Set(Set(view, "_craftingData", Station), "_levels", StationLevels), "_endOfDayListenerList", Eod), "_computerLampsListenerList", lamps), "_lamps", lampSet);

                SpaceshipLeftShelfController left = Add<SpaceshipLeftShelfController>("LeftShelf");
                // The assignment inside the call keeps the four door objects in ShelfDoors as well
                // as on the shelf.
                Set(left, "_statesSprites", ShelfDoors = Children("Door", 4, left.transform));
                SpaceshipConsumableShelfController shelf = Add<SpaceshipConsumableShelfController>("FoodShelf");
                Rations = Children("Ration", 9, shelf.transform);
                Set(Set(Set(Set(shelf, "_endOfDayListenerList", Eod), "_consumable", Food), "_leftShelfController", left), "_consumablesRepresentations", new List<GameObject>(Rations));
                // Beside the nine ration objects the shelf gets an open ration, kept in
                // OpenRation, an overflow object and an overflow worth of 5.
                Set(Set(Set(shelf, "_openConsumableRepresentation", OpenRation = Child("OpenRation", shelf.transform)), "_overflowConsumableRepresentation", Child("Overflow", shelf.transform)), "_overflowConsumableWorth", 5);

                ItemVisibility wrench = Add<ItemVisibility>("Wrench");
                WrenchNormal = Children("Normal", 3, wrench.transform);
                WrenchDamaged = Children("Damaged", 3, wrench.transform);
                var containers = new SurvivalItemSceneReference[3];
                // Container i pairs Normal{i} with Damaged{i}, so each of the three containers
                // holds one normal and one damaged object of the same index.
                for (int i = 0; i < 3; i++) containers[i] = new SurvivalItemSceneReference { Normal = WrenchNormal[i], Damaged = WrenchDamaged[i] };
                Set(Set(Set(wrench, "_endOfDay", Eod), "_item", Wrench), "_itemContainers", containers);
            });
        }

        /// <summary>The mission data with a current mission whose first end-game stat, "Rats caught", reads the variable.</summary>
        protected static MissionManagerData Missions(GlobalIntVariable rats)
        {
            // The stat array has nine slots, and only slot 0 is filled below; the others stay
            // null.
            var stats = Set(Data<EndGameStatSet>(), "_endGameStats", new EndGameStat[9]);
            // The stat reads the rats variable as its first value, with value type Variable and
            // the name "Rats caught".
            stats.EndGameStats[0] = Set(Set(Set(Data<EndGameStat>(), "_valueType", EndGameStatValueType.Variable), "_firstValueVariable", rats), "_statName", new I2.Loc.LocalizedString("Rats caught"));
            // The mission carrying this stat set becomes the current mission of the returned data.
            return Set(Data<MissionManagerData>(), "_currentMission", Set(Data<Mission>(), "_statSet", stats));
        }

        protected static Character Crewmate(string name, params CharacterStatus[] statuses)
        {
            // The static data holds the localized name and a portrait sprite; the runtime data
            // gets its own copy of the statuses in a new list.
            var data = Set(Set(new StaticCharacterData(), "_name", new I2.Loc.LocalizedString(name)), "_icons", Set(new CharacterIcons(), "_portraitIcon", new Sprite()));
            return Set(Set(Data<Character>(), "_runtimeData", new RuntimeCharacterData { CurrentStatuses = new List<CharacterStatus>(statuses) }), "_staticData", data);
        }
    }
}
