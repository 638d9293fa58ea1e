/*
 * Represents one selectable destination on the expedition map, built on a Toggle. Its toggle
 * changes go to the MapController set through SetMapController, so that call has to happen before
 * the first toggle. RefreshMapPoint decides visibility from the system level and the destination's
 * Enabled flag. The unvisited mark's GameObject shows whether the destination is unvisited, and
 * MapController blinks the mark's Image on and off.
 */
using RG.Core.Base;
using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    [RequireComponent(typeof(Toggle))]
    public class MapPointController : ToggleController
    {
        [Tooltip("Destination that will be used when choosing location for expedition.")]
        [SerializeField]
        private ExpeditionDestination _expeditionDestination;

        [SerializeField]
        private TooltipController _tooltipController;

        [SerializeField]
        private GameObject _unvisitedMark;

        [SerializeField]
        private Image _unvisitedMarkRenderer;

        private MapController _mapController;

        public ExpeditionDestination Destination => _expeditionDestination;

        public bool IsOn
        {
            get => Toggle.isOn;
            set => Toggle.isOn = value;
        }

        public bool Interactable
        {
            get => Toggle.interactable;
            set => Toggle.interactable = value;
        }

        /// <summary>
        /// Gets the Toggle with GetComponent on first use and caches it; RequireComponent keeps a
        /// Toggle on this object.
        /// </summary>
        private Toggle Toggle
        {
            get
            {
                if (_toggle == null)
                {
                    _toggle = GetComponent<Toggle>();
                }

                return _toggle;
            }
        }

        public void SetUnvisitedMark(bool visible)
        {
            _unvisitedMark.SetActive(visible);
        }

        public void RefreshMapPoint(bool expeditionSystemHasRequiredLevel)
        {
            // Hidden points are also made non-interactable, and the unvisited mark follows the
            // destination's Visited flag.
            bool active = expeditionSystemHasRequiredLevel && _expeditionDestination.Enabled;
            gameObject.SetActive(active);
            Interactable = active;
            SetUnvisitedMark(!_expeditionDestination.DynamicData.Visited);
        }

        public void SetTooltip(RectTransform tooltip)
        {
            _tooltipController.SetTooltipRect(tooltip);
        }

        public void ShowUnvisitedAnimation()
        {
            _unvisitedMarkRenderer.enabled = true;
        }

        public void HideUnvisitedAnimation()
        {
            _unvisitedMarkRenderer.enabled = false;
        }

        public void SetMapController(MapController mapController)
        {
            _mapController = mapController;
        }

        public override void OnToggleValueChangedAction(bool toggleValue)
        {
            _mapController.SetDestinationPoint(this);
        }
    }
}
