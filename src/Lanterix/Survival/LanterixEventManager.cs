/*
 * A singleton that routes event content from node canvases to the event view or the report panel,
 * and records it per day so the starlog can replay it. Each Display method gets a phase, either
 * directly or from the calling canvas. It then instantiates a content prefab and places it through
 * AddContentToView. Unless recreate is set, it also appends an EventContentData to the current
 * day's list. Days are 1-based and stored at index day-1 in _dayEventContentLists, while
 * _reportLastDayCounter counts the current day's report entries so that CreateStarlogPage can
 * replay just those.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using I2.Loc;
using NodeEditorFramework;
using RG.Core;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;

using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace RG.Lanterix.Survival
{
    public class LanterixEventManager : EventManager, ISaveable
    {
        /// <summary>
        /// Set by the first instance to wake. Every static member reads through it, so all of them
        /// depend on Awake having run.
        /// </summary>
        private static LanterixEventManager _instance;
        
        private const int RESET_LISTENER_LIST_PRIORITY = 25;
        
        [Header("Scene References")]
        [SerializeField, Tooltip("Refrence to Event View.")]
        private EventView _eventView;
        [SerializeField, Tooltip("Reference to Starlog View")]
        private StarlogView _starlogView;
        [SerializeField, Tooltip("Refrence to Report Panel Controller.")]
        private ReportPanelController _reportPanelController;
        
        [Space]
        [Header("Content Prefabs")]
        [SerializeField, Tooltip("Reference to Text Content prefab that will be used for displaying text fields in Event View.")]
        private TextContent _textContentPrefab;
        [SerializeField, Tooltip("Reference to Top Text Content prefab that will be used for displaying top text field in Event View.")]
        private TopTextContent _topTextContentPrefab;
        [SerializeField, Tooltip("Reference to Top Text Content prefab that will be used for displaying top text field in Event View.")]
        private SpriteContent _spriteContentPrefab;
        [SerializeField, Tooltip("Reference to Text Content prefab that will be used for displaying text fields in Event View.")]
        private TextIconContent _textIconContentPrefab;
        
        /// <summary>
        /// Prefab for the summary card shown when a recorded choice is replayed in the starlog.
        /// </summary>
        [SerializeField, Tooltip("Reference to Choice Summary Event Content prefab that will be used for displaying text fields in Event View.")]
        private ChoiceSummaryEventContent _choiceSummaryEventContent;
        
        [Space]
        [Header("Choice Icons")]
        [SerializeField, Tooltip("Reference to the sprite that will be used to display Yes choice.")]
        private Sprite _yesIcon;
        [SerializeField, Tooltip("Reference to the sprite that will be used to display No choice.")]
        private Sprite _noIcon;
        [SerializeField, Tooltip("Reference to the sprite that will be used to display No Choice choice.")]
        private Sprite _noChoiceIcon;

        /// <summary>
        /// The save channel this manager listens on. It is also passed to each DayEventContentList
        /// rebuilt on load.
        /// </summary>
        [SerializeField ]
        private SaveEvent _saveEvent;
        private const string SAVE_ID = "MB_EventManager";
        /// <summary>
        /// Number of REPORT entries recorded for the current day. AddContentToView increments it
        /// for report content that is not a replay, and ResetCounter sets it to zero at end of day.
        /// </summary>
        [SerializeField]
        private int _reportLastDayCounter;
        /// <summary>
        /// One entry per day, with day N at index N-1. Each entry holds that day's recorded content
        /// and the player's choice.
        /// </summary>
        [SerializeField]
        private List<DayEventContentList> _dayEventContentLists = new List<DayEventContentList>();
        
        #region SAVEABLE
        /// <summary>
        /// Saves the counter and every day's list in order, so list position, and with it the day
        /// number, survives the round trip.
        /// </summary>
        public string Serialize()
        {
            EventManagerWrapper w = new EventManagerWrapper
            {
                ReportCount = _reportLastDayCounter,
                List = new List<DayEventContentListWrapper>()
            };
            
            for (int i = 0; i < _dayEventContentLists.Count; i++)
            {
                w.List.Add(_dayEventContentLists[i].Save());
            }
            
            return JsonUtility.ToJson(w);
        }
        
        public void Deserialize(string jsonData)
        {
            EventManagerWrapper w = JsonUtility.FromJson<EventManagerWrapper>(jsonData);
            
            // The counter and the day lists must be restored before CreateStarlogPage runs below,
            // because it reads both to decide which current-day entries to replay.
            _reportLastDayCounter = w.ReportCount;

            _dayEventContentLists = new List<DayEventContentList>();
            
            for (int i = 0; i < w.List.Count; i++)
            {
                _dayEventContentLists.Add(new DayEventContentList(w.List[i], _saveEvent));
            }
            
            // Old panel content is cleared first so the replay does not stack on top of it. The
            // replay passes recreate, so nothing is recorded or counted twice.
            _reportPanelController.ClearContents();
            _reportPanelController.SetDataAfterLoad();
            CreateStarlogPage(_survivalData.CurrentDay);
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }
        
        public string ID => SAVE_ID;
        public void ResetData()
        {
        }

        #endregion

        /// <summary>
        /// Icons placed in the yes, no and no-choice slots of recorded choices. They are read
        /// through _instance.
        /// </summary>
        public static Sprite YesIcon => _instance._yesIcon;

        public static Sprite NoIcon => _instance._noIcon;

        public static Sprite NoChoiceIcon => _instance._noChoiceIcon;

        public ChoiceCardController PlayerChoice => _eventView.GetPlayerChoice();

        #region UNITY_FUNCTIONS

        /// <summary>
        /// The first instance becomes both the static singleton and the base class's eventManager.
        /// A later instance destroys this component.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                eventManager = this;
            }
            else
            {
                Destroy(this);
            }

            // Each handler is registered under a group name and a priority number. OnDestroy must
            // unregister each one under the same group name.
            _endOfDayListenerList.RegisterOnEndOfDay(ResetCounter,"PreEventSystems",90,this);
            _endOfDayListenerList.RegisterOnEndOfDay(_eventView.PrepareEventView, "PreEventSystems",2,this);
            _endOfDayListenerList.RegisterOnEndOfDay(_eventView.SetPlayerChoice,"PreEventSystems",1,this);
            _endOfDayListenerList.RegisterOnEndOfDay(_starlogView.PrepareStarlogView,"PreEventSystems",3,this);
            // The starlog turns to the new day before the report events, so the night's report
            // lands on the new day's page, where CreateStarlogPage replays it.
            _endOfDayListenerList.RegisterOnEndOfDay(_starlogView.UpdateDayCounter,"PreEventSystems",0,this);
            _endOfDayListenerList.RegisterOnEndOfDay(_starlogView.SetNewDayTexts,"PrepareSystem",4,this);
            _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDay,"Reset", RESET_LISTENER_LIST_PRIORITY,this);

            // Day-started handlers refresh the starlog in the "ChangeFinished" group.
            _endOfDayListenerList.RegisterOnDayStarted(_starlogView.OnDayStarted,"ChangeFinished",0);
            _endOfDayListenerList.RegisterOnDayStarted(_starlogView.UpdateStatsAndGoalsLaye,"ChangeFinished",10);

            Register();
        }

        /// <summary>
        /// Mirrors every registration made in Awake, including the starlog day-counter handler, and
        /// leaves the save event.
        /// </summary>
        private void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(ResetCounter,"PreEventSystems");
            _endOfDayListenerList.UnregisterOnEndOfDay(_eventView.PrepareEventView, "PreEventSystems");
            _endOfDayListenerList.UnregisterOnEndOfDay(_eventView.SetPlayerChoice,"PreEventSystems");
            _endOfDayListenerList.UnregisterOnEndOfDay(_starlogView.PrepareStarlogView,"PreEventSystems");
            _endOfDayListenerList.UnregisterOnEndOfDay(_starlogView.SetNewDayTexts,"PrepareSystem");
            _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDay,"Reset");
            
            _endOfDayListenerList.UnregisterOnDayStarted(_starlogView.OnDayStarted,"ChangeFinished");
            _endOfDayListenerList.UnregisterOnDayStarted(_starlogView.UpdateStatsAndGoalsLaye,"ChangeFinished");
            _endOfDayListenerList.UnregisterOnEndOfDay(_starlogView.UpdateDayCounter,"PreEventSystems");
            Unregister();
        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Registered for end of day, so the report count for the next day starts at zero.
        /// </summary>
        private void ResetCounter()
        {
            _reportLastDayCounter = 0;
        }

        /// <summary>
        /// Makes sure a list exists at index CurrentDay, which is the slot for day CurrentDay+1.
        /// For example, with CurrentDay 3 and three lists, a fourth list is appended. Each call
        /// adds at most one list.
        /// </summary>
        private void OnEndOfDay()
        {
            if(_dayEventContentLists.Count <= _survivalData.CurrentDay)
            {
                _dayEventContentLists.Add(new DayEventContentList());
            }
        }

        /// <summary>
        /// Appends the entry to the list at index day-1. When day is past the end of the list, or
        /// that slot is null, a new list is first inserted at index day-1. For example, with two
        /// lists and day 3, a new list is inserted at index 2 and then receives the entry.
        /// </summary>
        private static void AddEventContentDataToDay(int day, EventContentData eventContentData)
        {
            if (day > _instance._dayEventContentLists.Count || _instance._dayEventContentLists[day - 1] == null)
            {
                _instance._dayEventContentLists.Insert(day - 1, new DayEventContentList());
            }
            
            _instance._dayEventContentLists[day - 1].Add(eventContentData);
        }
        
        /// <summary>
        /// A LanterixEvent gives its own CurrentPhase, and a NodeFunction gives the phase of the
        /// LanterixEvent it came from. A Goal always maps to REPORT, and any other canvas type
        /// throws.
        /// </summary>
        private static ELanterixEventPhase GetCanvasPhase(NodeCanvas parentCanvas)
        {
            ELanterixEventPhase result = ELanterixEventPhase.ACTION;
            if (parentCanvas is LanterixEvent)
            {
                result = (parentCanvas as LanterixEvent).CurrentPhase;
            }
            else if (parentCanvas is NodeFunction)
            {
                LanterixEvent originalCanvas = (parentCanvas as NodeFunction).GetOriginalCanvasAs<LanterixEvent>();
                result = originalCanvas.CurrentPhase;
            }
            else if (parentCanvas is RG.Lanterix.GoalEditor.Goal)
            {
                return ELanterixEventPhase.REPORT;
            }
            else
            {
                throw new UnityException(
                    "This canvas type can only be executed from canvases that derive from LanterixEvent or NodeFunctions");
            }

            return result;
        }

        #endregion

        #region TEXT_CONTENT_LOGIC

        /// <summary>
        /// The canvas overloads only resolve the phase and forward to the phase overloads.
        /// </summary>
        public static void DisplayTextContent(NodeCanvas parentCanvas, EventContentData data, bool recreate = false)
        {
            DisplayTextContent(GetCanvasPhase(parentCanvas), data, recreate);
        }

        public static void DisplayTopTextContent(NodeCanvas parentCanvas, EventContentData data,bool recreate = false)
        {
            DisplayTopTextContent(GetCanvasPhase(parentCanvas),data,recreate);
        }

        public static void DisplaySprite(NodeCanvas parentCanvas, EventContentData data, bool recreate = false)
        {
            DisplaySprite(GetCanvasPhase(parentCanvas),data,recreate);
        }
        
        /// <summary>
        /// Creates the view object, places it for the phase, and records the data for the current
        /// day unless this is a replay. This keeps starlog replays from adding duplicate entries.
        /// </summary>
        public static void DisplayTextContent(ELanterixEventPhase eventPhase,EventContentData data,bool recreate = false)
        {
            TextContent instance = CreateTextContent(data);

            AddContentToView(eventPhase, instance, recreate);

            if (!recreate)
            {
                AddEventContentDataToDay(_instance._survivalData.CurrentDay,data);
            }
        }

        public static void DisplayTopTextContent(ELanterixEventPhase eventPhase,EventContentData data,bool recreate = false)
        {
            TopTextContent instance = CreateTopTextContent(data);
                    
            AddContentToView(eventPhase, instance, recreate);

            if (!recreate)
            {
                AddEventContentDataToDay(_instance._survivalData.CurrentDay, data);
            }
        }

        public static void DisplaySprite(ELanterixEventPhase eventPhase, EventContentData data, bool recreate = false)
        {
            SpriteContent instance = CreateSpriteContent(data);
                    
            AddContentToView(eventPhase, instance, recreate);

            if (!recreate)
            {
                AddEventContentDataToDay(_instance._survivalData.CurrentDay, data);
            }
        }
        
        /// <summary>
        /// Shows PureText only when Text is empty and PureText is not. In every other case,
        /// including when both are empty, it shows the localized text from GetTranslatedText.
        /// </summary>
        private static TextContent CreateTextContent(EventContentData eventContent)
        {
            TextContent instance = Instantiate(_instance._textContentPrefab).GetComponent<TextContent>();

            if (string.IsNullOrEmpty(eventContent.Text) && !string.IsNullOrEmpty(eventContent.PureText))
            {
                instance.SetText(eventContent.PureText);
            }
            else
            {
                instance.SetText(eventContent.GetTranslatedText());
            }
            
            return instance;
        }

        private static TopTextContent CreateTopTextContent(EventContentData eventContent)
        {
            TopTextContent instance = Instantiate(_instance._topTextContentPrefab).GetComponent<TopTextContent>();
            
            if (string.IsNullOrEmpty(eventContent.Text) && !string.IsNullOrEmpty(eventContent.PureText))
            {
                instance.SetText(eventContent.PureText);
            }
            else
            {
                instance.SetText(eventContent.GetTranslatedText());
            }

            return instance;
        }

        private static SpriteContent CreateSpriteContent(EventContentData eventContent)
        {
            SpriteContent instance = Instantiate(_instance._spriteContentPrefab).GetComponent<SpriteContent>();
            
            instance.SetSprite(eventContent.Sprite,eventContent.SpriteAlign);
            
            return instance;
        }
        
        #endregion

        #region TEXT_ICON_CONTENT_LOGIC

        public static void DisplayTextIconContent(NodeCanvas parentCanvas,EventContentData.ETextIconContentType type, float amount, Resource resource, bool recreate = false)
        {
            DisplayTextIconContent(GetCanvasPhase(parentCanvas),type,amount,resource,recreate);
        }

        public static void DisplayTextIconContent(NodeCanvas parentCanvas,EventContentData.ETextIconContentType type, float amount, IItem item, bool recreate = false)
        {
            DisplayTextIconContent(GetCanvasPhase(parentCanvas),type,amount,item,recreate);
        }

        public static void DisplayTextIconContent(NodeCanvas parentCanvas, bool damaged, IItem item, bool recreate = false)
        {
            DisplayTextIconContent(GetCanvasPhase(parentCanvas), damaged, item, recreate);
        }
        
        /// <summary>
        /// Records a new EventContentData built from the same arguments. CreateStarlogPage later
        /// reads its fields to choose the overload used for the replay.
        /// </summary>
        public static void DisplayTextIconContent(ELanterixEventPhase eventPhase, EventContentData.ETextIconContentType type, float amount, IItem item, bool recreate = false)
        {
            TextIconContent instance = CreateTextIconContent(type,amount,item);
            
            AddContentToView(eventPhase,instance,recreate);
            
            if (!recreate)
            {
                AddEventContentDataToDay(_instance._survivalData.CurrentDay,new EventContentData(EventContentData.EEventContentType.TEXT_ICON, type, amount, item));
            }
        }

        public static void DisplayTextIconContent(ELanterixEventPhase eventPhase, bool damaged, IItem item, bool recreate = false)
        {
            TextIconContent instance = CreateTextIconContent(damaged, item);
            
            AddContentToView(eventPhase,instance,recreate);
            
            if (!recreate)
            {
                // Type NONE marks this as the damaged-flag entry, and CreateStarlogPage checks for
                // NONE to replay it with the bool overload.
                AddEventContentDataToDay(_instance._survivalData.CurrentDay,new EventContentData(EventContentData.EEventContentType.TEXT_ICON, EventContentData.ETextIconContentType.NONE, damaged, item));
            }
        }
        
        public static void DisplayTextIconContent(ELanterixEventPhase eventPhase, EventContentData.ETextIconContentType type, float amount, Resource resource, bool recreate = false)
        {
            TextIconContent instance = CreateTextIconContent(type,amount,resource);
            
            AddContentToView(eventPhase,instance,recreate);
            
            if (!recreate)
            {
                AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.TEXT_ICON, type, amount, resource));
            }
        }

        private static TextIconContent CreateTextIconContent(EventContentData.ETextIconContentType type, float amount, Resource resource)
        {
            TextIconContent instance = Instantiate(_instance._textIconContentPrefab).GetComponent<TextIconContent>();
            
            instance.SetTextAndIcon(type,amount,resource);

            return instance;
        }

        private static TextIconContent CreateTextIconContent(EventContentData.ETextIconContentType type, float amount, IItem item)
        {
            TextIconContent instance = Instantiate(_instance._textIconContentPrefab).GetComponent<TextIconContent>();

            instance.SetTextAndIcon(type, amount, item);

            return instance;
        }

        private static TextIconContent CreateTextIconContent(bool damaged, IItem item)
        {
            TextIconContent instance = Instantiate(_instance._textIconContentPrefab).GetComponent<TextIconContent>();

            instance.SetTextAndIcon(damaged, item);

            return instance;
        }
        
        #endregion

        #region CHOICE_LOGIC

        /// <summary>
        /// Only REPORT content that is not a replay counts toward _reportLastDayCounter. In the
        /// FINISHED phase the instance is not parented to any view.
        /// </summary>
        private static void AddContentToView(ELanterixEventPhase eventPhase, EventContent content, bool recreate = false)
        {
            switch (eventPhase)
            {
                // ACTION content goes to the event view, and REPORT content goes to the report
                // panel.
                case ELanterixEventPhase.ACTION:
                    _instance._eventView.AddContent(content);
                    break;
                case ELanterixEventPhase.REPORT:
                    if (!recreate) _instance._reportLastDayCounter++;
                    _instance._reportPanelController.AddContent(content);
                    break;
                case ELanterixEventPhase.FINISHED:
                    break;
                default:
                    break;
            } 
        }

        /// <summary>
        /// A yes/no choice is recorded as two empty slots followed by the yes and no icons.
        /// </summary>
        public static void DisplayChoiceContent()
        {
            _instance._eventView.SetChoiceContent();
            
            AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.CHOICE, new List<Sprite>{null,null,YesIcon,NoIcon}));
        }

        /// <summary>
        /// Records one slot per attribute icon, with null for any attribute not given.
        /// </summary>
        public static void DisplayChoiceContent(Character character, CharacterAttribute attribute1, CharacterAttribute attribute2 = null, CharacterAttribute attribute3 = null,
            CharacterAttribute attribute4 = null)
        {
            _instance._eventView.SetChoiceContent(character, attribute1, attribute2, attribute3, attribute4);
            
            AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.CHOICE, new List<Sprite>{ attribute1 ? attribute1.Icon : null, attribute2 ? attribute2.Icon : null, attribute3 ? attribute3.Icon : null, attribute4 ? attribute4.Icon : null}));

        }
        
        public static void DisplayChoiceContent(bool useResource, GameResource resource1, GameResource resource2 = null, GameResource resource3 = null)
        {
            _instance._eventView.SetChoiceContent(useResource, resource1, resource2, resource3);
            
            // A missing resource, or one with no Resource, leaves its slot null. The fourth slot is
            // the "no choice" option.
            AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.CHOICE, new List<Sprite>{resource1?.Resource ? resource1.Resource.Icon : null, resource2?.Resource ? resource2.Resource.Icon : null,resource3?.Resource ? resource3.Resource.Icon : null, NoChoiceIcon}));

        }

        /// <summary>
        /// Records the journal icons of item1 to item3 and the no-choice icon in the fourth slot.
        /// The slot for a missing item stays null.
        /// </summary>
        public static void DisplayChoiceContent(IItem item1, IItem item2 = null, IItem item3 = null, IItem item4 = null)
        {
            _instance._eventView.SetChoiceContent(item1, item2, item3, item4);
            
            AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.CHOICE, new List<Sprite>{item1 ? item1.BaseStaticData.IconJournal : null, item2 ? item2.BaseStaticData.IconJournal : null,item3 ? item3.BaseStaticData.IconJournal : null, NoChoiceIcon}));
        }
        
        /// <summary>
        /// Records each character's journal icon, with null for any character not given.
        /// </summary>
        public static void DisplayChoiceContent(Character character1, Character character2 = null, Character character3 = null, Character character4 = null)
        {
            _instance._eventView.SetChoiceContent(character1, character2, character3, character4);
            
            AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.CHOICE, new List<Sprite>{character1 ? character1.StaticData.Icons.JournalIcon : null, character2 ? character2.StaticData.Icons.JournalIcon : null, character3 ? character3.StaticData.Icons.JournalIcon : null, character4 ? character4.StaticData.Icons.JournalIcon : null}));
        }
        
        public static void DisplayChoiceContent(BaseActionCondition choice1, BaseActionCondition choice2 = null, BaseActionCondition choice3 = null,
            BaseActionCondition choice4 = null)
        {
            _instance._eventView.SetChoiceContent(choice1, choice2, choice3, choice4);
            
            // The cards take the choices from the last slot backwards, so choice1 is in slot 4.
            AddEventContentDataToDay(_instance._survivalData.CurrentDay, new EventContentData(EventContentData.EEventContentType.CHOICE, new List<Sprite>{ choice4 ? choice4.Sprite : null, choice3 ? choice3.Sprite : null, choice2 ? choice2.Sprite : null, choice1 ? choice1.Sprite : null}));
        }

        /// <summary>
        /// Stores the player's choice on the current day's list, at index CurrentDay-1. Does
        /// nothing when there is no instance or no day list yet.
        /// </summary>
        public static void SetDaysChoiceForStarlog(int choice)
        {
            if (_instance == null || _instance._dayEventContentLists == null || _instance._dayEventContentLists.Count == 0)
                return;

            _instance._dayEventContentLists[_instance._survivalData.CurrentDay -1].SetPlayerChoice(choice);
        }

        #endregion

        #region STARLOG_LOGIC

        /// <summary>
        /// Replays a day's recorded content into the report panel with recreate set, so nothing is
        /// recorded or counted again. For the current day only the first _reportLastDayCounter
        /// entries are replayed, while older days replay every entry. For example, on day 4 with a
        /// counter of 2, entries 0 and 1 of the list at index 3 are shown.
        /// </summary>
        public static void CreateStarlogPage(int day)
        {
            int count = day == _instance._survivalData.CurrentDay ? _instance._reportLastDayCounter : _instance._dayEventContentLists[day - 1].EventContentList.Count;
            for (int i = 0; i < count; i++)
            {
                EventContentData value = _instance._dayEventContentLists[day - 1].EventContentList[i];
                
                switch (_instance._dayEventContentLists[day - 1].EventContentList[i].ContentType)
                {
                    case EventContentData.EEventContentType.TEXT:
                        DisplayTextContent(ELanterixEventPhase.REPORT,_instance._dayEventContentLists[day - 1].EventContentList[i],true);
                        break;
                    case EventContentData.EEventContentType.TOP_TEXT:
                        DisplayTopTextContent(ELanterixEventPhase.REPORT,_instance._dayEventContentLists[day - 1].EventContentList[i],true);
                        break;
                    case EventContentData.EEventContentType.TEXT_ICON:
                        // An entry with type NONE is a damaged-flag entry. Otherwise an item entry
                        // takes precedence over a resource entry, and an entry with neither is
                        // skipped.
                        if (value.TextIconType == EventContentData.ETextIconContentType.NONE)
                        {
                            DisplayTextIconContent(ELanterixEventPhase.REPORT,value.Damaged,value.Item, true);
                        }
                        else if (value.Item != null)
                        {
                            DisplayTextIconContent(ELanterixEventPhase.REPORT,value.TextIconType, value.Amount, value.Item, true);
                        }
                        else if (value.Resource)
                        {
                            DisplayTextIconContent(ELanterixEventPhase.REPORT,value.TextIconType, value.Amount, value.Resource, true);
                        }
                        break;
                    case EventContentData.EEventContentType.SPRITE:
                        DisplaySprite(ELanterixEventPhase.REPORT,_instance._dayEventContentLists[day - 1].EventContentList[i],true);
                        break;
                    // A choice is shown as a summary of its recorded slot icons together with the
                    // player choice stored for that day.
                    case EventContentData.EEventContentType.CHOICE:
                        DisplayChoiceSummaryContent(_instance._dayEventContentLists[day - 1].EventContentList[i].ChoiceSprites,_instance._dayEventContentLists[day-1].PlayerChoice);
                        break;
                    default:
                        // Any content type without a replay case throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Summaries only ever appear as replays, so they are always added as recreated REPORT
        /// content and never recorded.
        /// </summary>
        private static void DisplayChoiceSummaryContent(Sprite[] choiceSprites, int choice)
        {
            ChoiceSummaryEventContent instance = CreateChoiceSummaryContent(choiceSprites,choice);
            
            AddContentToView(ELanterixEventPhase.REPORT,instance,true);
        }

        private static ChoiceSummaryEventContent CreateChoiceSummaryContent(Sprite[] choiceSprites, int choice)
        {
            ChoiceSummaryEventContent instance = Instantiate(_instance._choiceSummaryEventContent).GetComponent<ChoiceSummaryEventContent>();

            instance.SetImages(choiceSprites,choice);
            
            return instance;
        }

        #endregion

        /// <summary>
        /// The base class gets the player's choice card from the event view through the singleton.
        /// </summary>
        protected override ChoiceCardController GetChoice()
        {
            return _instance._eventView.GetPlayerChoice();
        }

        /// <summary>
        /// A goal update becomes a recorded top-text report entry, so each call raises the report
        /// counter. When the goal name has no term, only the message term is used. Otherwise the
        /// goal name fills the {[GOAL_NAME]} placeholder.
        /// </summary>
        protected override void ShowGoalsUpdate(LocalizedString term, LocalizedString goalName)
        {
            EventContentData eventContentData = null;

            if ((string)goalName == null || string.IsNullOrEmpty(goalName.mTerm))
            {
                eventContentData = new EventContentData(EventContentData.EEventContentType.TOP_TEXT, term);
            }
            else
            {
                eventContentData = new EventContentData(EventContentData.EEventContentType.TOP_TEXT,term,"{[GOAL_NAME]}",goalName);
            }
            
            DisplayTopTextContent(ELanterixEventPhase.REPORT,eventContentData);
        }
    }
}
