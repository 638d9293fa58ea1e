/*
 * Defines a playable mission as an asset. It holds localized text and an image, the goals that
 * award medals, and the medals needed to unlock it. It also holds the events, captain, decks and
 * start day given to the scheduler, plus an optional poster and end-game stat set. Medal progress
 * lives in _runtimeData, a list of GoalMedal entries that ResetData builds in goal order and that
 * is saved as JSON through the ISaveable members once the asset registers with its SaveEvent on
 * enable. UnlockMedal marks entries by goal name, GetNumberOfAchievedMedals turns them into
 * per-medal counts by position, and IsUnlocked tests the requirements against such counts.
 */
using RG.Core;
using RG.Core.Base;
using RG.Core.SaveSystem;

using I2.Loc;

using RG.Lanterix.Loading;
using UnityEngine;
using System.Collections.Generic;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.EventEditor;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Missions/New Mission")]
    public class Mission : RGScriptableObject, ISaveable
    {
        private const string MISSION_PREFIX = "ms";

        [SerializeField]
        private SaveEvent _saveEvent;
        [SerializeField]
        private LocalizedString _name;
        [SerializeField]
        private LocalizedString _description;

        [SerializeField]
        private Sprite _image;

        /// <summary>
        /// Goal order matters: ResetData creates one medal entry per goal in this order, and
        /// GetNumberOfAchievedMedals pairs entry k with goal k.
        /// </summary>
        [SerializeField]
        private List<MedalReward> _goals;
        [SerializeField, Tooltip("Goals for which player doesn't get medals, e.g. achievements")]
        private List<Goal> _additionalGoals;
        [SerializeField]
        private List<MedalRequirement> _requirements;

        [SerializeField]
        private ReportEvent _configureEvent;
        [SerializeField]
        private ReportEvent _initialEvent;
        /// <summary>
        /// When true, LoadMission does not add _captain to the character list, and the captain is
        /// set elsewhere.
        /// </summary>
        [SerializeField]
        private bool _setCaptainExternal = false;
        [SerializeField]
        private Character _captain;
        [SerializeField]
        private DeckList _startDecks;

        /// <summary>
        /// MissionManager.SetActualMission uses _initialDay only when this is true; otherwise no
        /// days are skipped.
        /// </summary>
        [SerializeField]
        private bool _setInitialDay;

        /// <summary>
        /// One-based day: SetActualMission skips InitialDay - 1 days, so the default of 1 skips
        /// none and a value of 5 skips 4.
        /// </summary>
        [SerializeField]
        private int _initialDay = 1;

        [SerializeField]
        private MissionRuntimeData _runtimeData;

        [SerializeField, Tooltip("If left null/none, the game will display a regular poster at random.")]
        private Poster _poster;

        [SerializeField]
        private EndGameStatSet _statSet;

        public EndGameStatSet StatSet
        {
            get
            {
                return _statSet;
            }
        }

        public LocalizedString Name
        {
            get
            {
                return _name;
            }
        }

        public LocalizedString Description
        {
            get
            {
                return _description;
            }
        }

        public Sprite Image
        {
            get
            {
                return _image;
            }
        }
        
        public List<MedalReward> Goals
        {
            get
            {
                return _goals;
            }
        }

        public List<MedalRequirement> Requirements
        {
            get
            {
                return _requirements;
            }
        }

        public ReportEvent ConfigureEvent
        {
            get
            {
                return _configureEvent;
            }
        }

        public ReportEvent InitialEvent
        {
            get
            {
                return _initialEvent;
            }
        }

        public Character Captain
        {
            get
            {
                return _captain;
            }
        }

        public DeckList StartDecks
        {
            get
            {
                return _startDecks;
            }
        }

        public MissionRuntimeData RuntimeData
        {
            get
            {
                return _runtimeData;
            }
        }

        public List<Goal> AdditionalGoals
        {
            get
            {
                return _additionalGoals;
            }
        }

        public Poster Poster
        {
            get
            {
                return _poster;
            }
        }

        public bool SetCaptainExternal
        {
            get
            {
                return _setCaptainExternal;
            }
        }

        public bool SetInitialDay
        {
            get
            {
                return _setInitialDay;
            }
        }

        public int InitialDay
        {
            get
            {
                return _initialDay;
            }
        }

        /// <summary>
        /// Marks as achieved every runtime entry whose GoalName equals the goal asset's name.
        /// Entries already achieved stay as they are, and a goal with no matching entry changes
        /// nothing.
        /// </summary>
        public void UnlockMedal(Goal goal)
        {
            for (int i = 0;  i < _runtimeData.Medals.Count; i++)
            {
                if (_runtimeData.Medals[i].GoalName.Equals(goal.name))
                {
                    if (!_runtimeData.Medals[i].IsAchieved)
                    {
                        _runtimeData.Medals[i].IsAchieved = true;
                    }
                }
            }
        }

        /// <summary>
        /// Counts achieved entries per medal name, then adds a zero entry for every other medal
        /// named by a goal or a requirement, so lookups by those names find a key. For example, if
        /// goals A and B award Silver and C awards Gold, only A and B are achieved, and a
        /// requirement names Bronze, the result is Silver 2, Gold 0, Bronze 0.
        /// </summary>
        public Dictionary<string, int> GetNumberOfAchievedMedals()
        {
            Dictionary<string, int> amounts = new Dictionary<string, int>();

            for (int k = 0; k < _runtimeData.Medals.Count; k++)
            {
                if (_runtimeData.Medals[k].IsAchieved && _goals[k].Medal != null)
                {
                    // Position k in Medals is matched to _goals[k], so the order set by ResetData
                    // must match the goal list. A goal with a null Medal is skipped here.
                    if (amounts.ContainsKey(_goals[k].Medal.name))
                    {
                        amounts[_goals[k].Medal.name]++;
                    }
                    else
                    {
                        amounts.Add(_goals[k].Medal.name, 1);
                    }
                }
            }

            // Add those that aren't here
            for (int i = 0;i < _goals.Count; i ++)
            {
                if (_goals[i].Medal == null)
                {
                    continue;
                }
                if (!amounts.ContainsKey(_goals[i].Medal.name))
                {
                    amounts.Add(_goals[i].Medal.name, 0);
                }
            }

            // Add those that aren't here
            for (int j = 0; j < _requirements.Count; j++)
            {
                if (_requirements[j].Medal == null)
                {
                    continue;
                }
                if (!amounts.ContainsKey(_requirements[j].Medal.name))
                {
                    amounts.Add(_requirements[j].Medal.name, 0);
                }
            }

            return amounts;
        }

        /// <summary>
        /// Returns true only when every requirement's count in allMedals is at least its Number,
        /// and true when there are no requirements. Each requirement's medal name must be a key in
        /// allMedals, since the dictionary indexer throws KeyNotFoundException for a missing key.
        /// For example, needing 3 Silver with 2 counted returns false.
        /// </summary>
        public bool IsUnlocked(Dictionary<string, int> allMedals)
        {
            for (int i = 0; i < _requirements.Count; i ++)
            {
                if (allMedals[_requirements[i].Medal.name] < _requirements[i].Number)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies achieved status into PreviouslyAchieved for each achieved entry and never clears
        /// it. SetActualMission calls this when a mission starts, so afterwards an entry with
        /// IsAchieved true but PreviouslyAchieved false was won after that point.
        /// </summary>
        public void CheckMissionMedalStatus()
        {
            for (int i = 0; i < _runtimeData.Medals.Count; i++)
            {
                if (_runtimeData.Medals[i].IsAchieved && !_runtimeData.Medals[i].PreviouslyAchieved)
                {
                    _runtimeData.Medals[i].PreviouslyAchieved = true;
                }
            }
        }

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Only _runtimeData is written; the authored fields are asset data and are not part of the
        /// JSON.
        /// </summary>
        public string Serialize()
        {
            return JsonUtility.ToJson(_runtimeData);
        }

        /// <summary>
        /// Loaded data replaces the current medal list only when it has at least one entry, so an
        /// empty saved list keeps whatever _runtimeData already holds.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            MissionRuntimeData wrapper = JsonUtility.FromJson<MissionRuntimeData>(jsonData);

            if (wrapper.Medals.Count > 0)
            {
                _runtimeData = wrapper;
            }
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            if (_saveEvent != null)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID
        {
            get
            {
                return Guid;
            }
        }

        /// <summary>
        /// Starts a fresh medal list with one unachieved entry per goal, in the same order as
        /// _goals, and PreviouslyAchieved keeps its default of false. Each entry's Goal must be
        /// set, since its name is read.
        /// </summary>
        public void ResetData()
        {
            _runtimeData = new MissionRuntimeData();
            _runtimeData.Medals = new List<GoalMedal>();

            for (int i = 0; i < _goals.Count; i ++)
            {
                _runtimeData.Medals.Add(new GoalMedal() { IsAchieved = false, GoalName = _goals[i].Goal.name });
            }
        }

        public override string GuidPrefix
        {
            get
            {
                return MISSION_PREFIX;
            }
        }
    }

}
