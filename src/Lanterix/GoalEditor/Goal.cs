using I2.Loc;
using NodeEditorFramework;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    /// <summary>
    /// A goal: a graph that GoalManager runs from its start node to check the goal. A Finish Goal
    /// node in the graph marks it achieved or failed. Whether it was achieved is saved through the
    /// save event.
    /// </summary>
    [NodeCanvasType("Goal Editor/Goal", "Create new Goal", "New Goal", "Create new Goal")]
    [CreateAssetMenu(menuName = "60 Lanterix!/Goal Editor/New Goal")]
    public class Goal : NodeCanvas, ISaveable
    {
        #region CONSTANTS

        private const string GOAL_PREFIX = "goal";

        #endregion

        #region SERIALIZED_FIELDS

        [SerializeField]
        private SaveEvent _saveEvent;

        [SerializeField]
        [Tooltip("Displayable name of the goal.")]
        private LocalizedString _name = string.Empty;

        [SerializeField]
        [Tooltip("Displayable description of the goal.")]
        private LocalizedString _description = string.Empty;

        [SerializeField]
        [Tooltip("GoalManager queues the active goals by priority and checks those with a lower priority first.")]
        private int _priority;

        [SerializeField]
        [Tooltip("Whether the goal is listed in the goals panel and its changes are announced.")]
        private bool _isVisible = true;

        [SerializeField]
        [Tooltip("Statistic whose value is shown after the goal's name, if set.")]
        private EndGameStat _stat;

        #endregion

        #region PRIVATE_FIELDS

        private bool _isAchieved;

        #endregion

        #region PROPERTIES

        public LocalizedString Name => _name;

        public LocalizedString Description => _description;

        public int Priority => _priority;

        public bool IsVisible => _isVisible;

        public EndGameStat Stat => _stat;

        /// <summary>
        /// Place of the goal in the list it is on, set by GoalManager.
        /// </summary>
        public int Order { get; set; }

        public bool IsAchieved
        {
            get { return _isAchieved; }
            set { _isAchieved = value; }
        }

        #endregion

        #region PUBLIC_METHODS

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Runs the graph from its start node. A graph without one throws.
        /// </summary>
        public void ExecuteStart()
        {
            EventNode startNode = FindNodeOfId<EventNode>(StartNode.ID);
            if (startNode == null)
            {
                throw new NodeNotFoundException(StartNode.ID, name);
            }

            startNode.ExecuteWithErrorHandling(this);
        }

        #endregion

        #region ISaveable

        public string Serialize()
        {
            return JsonUtility.ToJson(new BoolWrapper { Value = _isAchieved });
        }

        public void Deserialize(string jsonData)
        {
            _isAchieved = JsonUtility.FromJson<BoolWrapper>(jsonData).Value;
        }

        public void Register()
        {
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
        }

        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID => Guid;

        /// <summary>
        /// A new game starts with the goal not achieved.
        /// </summary>
        public void ResetData()
        {
            _isAchieved = false;
        }

        public override string GuidPrefix => GOAL_PREFIX;

        #endregion
    }
}
