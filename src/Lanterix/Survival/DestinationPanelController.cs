/*
 * Runs the destination step of expedition planning. It instantiates the current planet deck's map,
 * wires that map's points back to this panel and records the chosen destination in the shared
 * ExpeditionData. MapController calls SetCurrentDestination when a point toggle changes, which
 * updates the parent panel's accept button and the summary animation state. The map reads
 * ExpeditionSystemLevel through the ExpeditionData property to decide which points are shown, and
 * the same level drives the unlocked count text.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;

namespace RG.Lanterix.Survival
{
    public class DestinationPanelController : MonoBehaviour, IRefreshInteractable
    {
        [Header("Data")]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        [SerializeField]
        private ExpeditionData _expeditionData;
        

        [Tooltip("Term with \"UNLOCKED EXPEDITIONS\" text.")]
        [SerializeField] 
        private LocalizedString _unlockedExpeditionsTerm;


        [Header("References")]
        [Tooltip("Reference to repaired expedition panel controller which is the parent of this object.")]
        [SerializeField]
        private RepairedExpeditionPanelController _repairedExpeditionPanelController;

        [Tooltip("A parent transform for spawned map.")]
        [SerializeField] 
        private Transform _mapHolder;

        [Tooltip("Field for displaying text with amount of unlocked expeditions on current planet.")] 
        [SerializeField] 
        private TextMeshProUGUI _unlockedExpeditionsText;

        [Tooltip("Animation controller handle.")] 
        [SerializeField] 
        private ExpeditionSummaryAnimationController _animationController;
        
        [SerializeField] 
        private RectTransform _locationTooltipRectTransform;

        //Post-spawn variables
        private bool _initialized;
        private MapController _mapController;
        /// <summary>
        /// Exposed so MapController can read ExpeditionSystemLevel when it refreshes its points.
        /// </summary>
        public ExpeditionData ExpeditionData => _expeditionData;

        /// <summary>
        /// Order matters: the map must exist before its points are refreshed. The text is computed
        /// after, and _initialized is set last, once a map exists, so later calls skip map creation.
        /// </summary>
        public void Initialize()
        {
            CreateMap();
            _repairedExpeditionPanelController.SetAcceptButtonInteractable(_expeditionData.RuntimeData
                .PlannedExpeditionData.ChosenDestination != null);
            if (_mapController != null)
            {
                _mapController.RefreshMapPoints();
            }
            SetUnlockedExpeditionText();

            _initialized = _mapController != null;
        }

        /// <summary>
        /// Clears every point's toggle through SetToggleWithoutInvokingValueChange. This method
        /// does not change ChosenDestination in the planned expedition, and it does nothing before
        /// a map exists.
        /// </summary>
        public void ResetDestination()
        {
            if (_mapController == null || _mapController.MapPoints == null)
            {
                return;
            }

            for (int i = 0; i < _mapController.MapPoints.Count; i++)
            {
                _mapController.MapPoints[i].SetToggleWithoutInvokingValueChange(false);
            }
        }

        /// <summary>
        /// Create map by instantiating map prefab for current planet deck.
        /// </summary>
        private void CreateMap()
        {
            // Without a planet deck no map is created. _mapController then stays null, so
            // Initialize skips refreshing the points and leaves _initialized false.
            if (_expeditionData.RuntimeData.CurrentPlanetDeck == null)
            {
                Debug.LogWarning("There is no Planet Deck.");
                return;
            }

            if (_initialized)
            {
                return;
            }

            _mapController = Instantiate(_expeditionData.RuntimeData.CurrentPlanetDeck.MapPrefab, _mapHolder)
                .GetComponent<MapController>();
            // The panel must be bound before RefreshMapPoints runs, because that method reads
            // ExpeditionData through this panel.
            _mapController.BindDestinationPanel(this);

            _mapController.SetTooltipToMapPoints(_locationTooltipRectTransform);
            _mapController.SetControllerToMapPoints(); 
        }

        private void SetUnlockedExpeditionText()
        {
            // With no destinations, the text keeps its previous value instead of showing 0/0.
            if (_expeditionData.RuntimeData.ExpeditionDestinations.Count == 0)
            {
                Debug.LogWarning("There is no destinations in this Map.");
                return;
            }

            // Counts the destinations that are enabled and whose required level the system has
            // reached. For example, 5 destinations with 3 enabled at or below the current level
            // give "3/5 " followed by the localized term.
            int unlockedLocation = 0;
            for (int i = 0; i < _expeditionData.RuntimeData.ExpeditionDestinations.Count; i++)
            {
                if (_expeditionData.RuntimeData.ExpeditionDestinations[i].Enabled &&
                    _expeditionData.RuntimeData.ExpeditionSystemLevel >=
                    _expeditionData.RuntimeData.ExpeditionDestinations[i].RequiredSystemLevel)
                {
                    unlockedLocation++;
                }
            }

            _unlockedExpeditionsText.text =
                $"{unlockedLocation}/{_expeditionData.RuntimeData.ExpeditionDestinations.Count} {_unlockedExpeditionsTerm}";
        }

        /// <summary>
        /// Null clears the choice, disables the accept button and sets the summary to HIDDEN. Any
        /// destination enables the button and sets the summary to DESTINATION.
        /// </summary>
        public void SetCurrentDestination(ExpeditionDestination destination)
        {
            _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination = destination;
            _repairedExpeditionPanelController.SetAcceptButtonInteractable(destination != null);
            _animationController.SetSummaryState(destination == null
                ? ExpeditionSummaryAnimationController.ESummaryState.HIDDEN
                : ExpeditionSummaryAnimationController.ESummaryState.DESTINATION);
        }

        /// <summary>
        /// Re-evaluates which points are visible, for example after the expedition system level
        /// changes. Does nothing until a map exists.
        /// </summary>
        public void RefreshInteractable()
        {
            if (_mapController != null)
            {
                _mapController.RefreshMapPoints();
            }
        }
    }
}
