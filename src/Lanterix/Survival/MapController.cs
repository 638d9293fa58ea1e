/*
 * Controls one instantiated expedition map. It holds the map's points, blinks their unvisited
 * marks on a timer and passes point toggles on to the bound DestinationPanelController.
 * DestinationPanelController binds itself first, then gives each point the tooltip rect and this
 * controller. RefreshMapPoints reads the system level through that bound panel, so the binding
 * must happen before it runs. A toggled point calls SetDestinationPoint, which updates the panel's
 * chosen destination and that point's unvisited mark.
 */
using System.Collections;
using System.Collections.Generic;
using RG.Core.Base;
using UnityEngine;
using UnityEngine.Assertions;

namespace RG.Lanterix.Survival
{
    public class MapController : MonoBehaviour
    {
        [Tooltip("List of map points that are added to this map.")]
        [SerializeField] 
        private List<MapPointController> _mapPoints;

        [SerializeField] 
        private float _animationOffset;

        private DestinationPanelController _destinationPanelController;

        private Coroutine _animation;

        public List<MapPointController> MapPoints => _mapPoints;

        private void Awake()
        {
            // Awake runs before the first OnEnable, so the null check in OnEnable keeps the blink
            // loop from starting twice.
            _animation = StartCoroutine(AnimateUnvisitedMarks());
        }
        
        private void OnEnable()
        {
            if (_animation == null)
            {
                _animation = StartCoroutine(AnimateUnvisitedMarks());
            }
        }

        /// <summary>
        /// Stopping the loop also clears the handle, so the next OnEnable starts a fresh loop.
        /// </summary>
        private void OnDisable()
        {
            StopAnimationCoroutine();
        }
        
        private void OnDestroy()
        {
            StopAnimationCoroutine();
        }

        private void StopAnimationCoroutine()
        {
            if (_animation == null)
            {
                return;
            }
            
            StopCoroutine(_animation);
            _animation = null;
        }

        /// <summary>
        /// Switches every point's mark renderer between shown and hidden each _animationOffset
        /// seconds; for example, 0.5 gives half a second on and half a second off. The loop runs
        /// until it is stopped.
        /// </summary>
        private IEnumerator AnimateUnvisitedMarks()
        {
            bool visible = true;

            while (true)
            {
                for (int i = 0; i < _mapPoints.Count; i++)
                {
                    if (visible)
                    {
                        _mapPoints[i].ShowUnvisitedAnimation();
                    }
                    else
                    {
                        _mapPoints[i].HideUnvisitedAnimation();
                    }
                }
                visible = !visible;
                yield return new WaitForSeconds(_animationOffset);
            }
        }


        public void BindDestinationPanel(DestinationPanelController destinationPanelController)
        {
            _destinationPanelController = destinationPanelController;
        }

        /// <summary>
        /// Sets current destination point in destination panel controller
        /// </summary>
        public void SetDestinationPoint(MapPointController pointController)
        {
            // When the point is switched off, the destination is cleared and the mark reappears
            // only if the destination has not been visited.
            if (!pointController.IsOn)
            {
                _destinationPanelController.SetCurrentDestination(null);
                pointController.SetUnvisitedMark(!pointController.Destination.DynamicData.Visited);
                return;
            }
            
            if (pointController.Destination == null)
            {
                throw new UnityException("Destination was not set.");
            }

            _destinationPanelController.SetCurrentDestination(pointController.Destination);
            // The mark of the selected point stays hidden while that point is chosen.
            pointController.SetUnvisitedMark(false);
        }

        /// <summary>
        /// Binds tooltip rect to all toggles
        /// </summary>
        public void SetTooltipToMapPoints(RectTransform tooltip)
        {
            for (int i = 0; i < _mapPoints.Count; i++)
            {
                _mapPoints[i].SetTooltip(tooltip);
            }
        }

        /// <summary>
        /// Binds this map controller to all map points
        /// </summary>
        public void SetControllerToMapPoints()
        {
            for (int i = 0; i < _mapPoints.Count; i++)
            {
                _mapPoints[i].SetMapController(this);
            }
        }


        /// <summary>
        /// A point stays active only while its destination's RequiredSystemLevel is at or below
        /// ExpeditionSystemLevel; for example, at level 2, points that require 3 are hidden.
        /// </summary>
        public void RefreshMapPoints()
        {
            for (int i = 0; i < _mapPoints.Count; i++)
            {
                _mapPoints[i].RefreshMapPoint(_mapPoints[i].Destination.RequiredSystemLevel 
                    <= _destinationPanelController.ExpeditionData.RuntimeData.ExpeditionSystemLevel);
            }
        }
    }
}
