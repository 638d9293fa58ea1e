/*
 * Runs a one-second countdown as a coroutine that turns a clock hand and can fill a red indicator,
 * raising events on its event hub each second. StartCount resets the display, shows the object and
 * loops until secondsLeft reaches zero, so currentTime reads the seconds still to go. When the
 * start position is negative, each tick also raises an exploration event that alternates between A
 * and B. The class also acts as an actor brain with no player attached.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using System.Collections;
using Rewired;

namespace RG.Lanterix.Scavenge
{
    public class ScavengeClock : MonoBehaviour, IHaveEventHub<ScavengeClock, EventHubArgument<ClockEvents>, ClockEvents>, IActorBrain
    {
        protected EventHub<ScavengeClock, EventHubArgument<ClockEvents>, ClockEvents> _eventsHub = new DictionaryEventHub<ScavengeClock, EventHubArgument<ClockEvents>, ClockEvents>(new ClockEventsComparer());
        /// <summary>
        /// Seconds still to count; StartCount sets it and lowers it by one per tick.
        /// </summary>
        int secondsLeft;
        public RectTransform handTransform;
        public Image redIndicator;
        public Transform _positionMarker;

        public EventHub<ScavengeClock, EventHubArgument<ClockEvents>, ClockEvents> EventHub
        {
            get { return _eventsHub; }
        }
        public int currentTime { get { return secondsLeft; } }
        public void Hide()
        {
            gameObject.SetActive(false);
        }
        public IEnumerator StartCount(int startPosition, int seconds, bool withRedIndicator)
        {
            secondsLeft = seconds;
            redIndicator.fillAmount = 0;
            // At six degrees per unit, 60 units make a full turn: startPosition 15 puts the hand
            // at -90 degrees, a quarter turn clockwise.
            handTransform.eulerAngles = new Vector3(0, 0, startPosition * -6);
            gameObject.SetActive(true);
            bool tickA = true;
            StopAllCoroutines();
            while (secondsLeft > 0)
            {
                --secondsLeft;
                handTransform.Rotate(new Vector3(0, 0, -6));
                // Sixty ticks fill the indicator, so a 3-second count leaves it at 0.05.
                if (withRedIndicator) { redIndicator.fillAmount += 1f / 60; }
                _eventsHub.Invoke(this, new EventHubArgument<ClockEvents>(ClockEvents.Tick));
                // A negative startPosition turns on the alternating exploration events, A first,
                // so a 3-second count raises A, B, A.
                if (startPosition < 0)
                {
                    if (tickA)
                    {
                        _eventsHub.Invoke(this, new EventHubArgument<ClockEvents>(ClockEvents.TickAExploration));
                    }
                    else
                    {
                        _eventsHub.Invoke(this, new EventHubArgument<ClockEvents>(ClockEvents.TickBExploration));
                    }
                    tickA = !tickA;
                }
                yield return new WaitForSeconds(1);
            }
        }

        public Transform Transform { get { return transform; } }

        public GameObject GameObject { get { return gameObject; } }

        public string Name { get { return gameObject.name; } }

        public Transform PositionMarker
        {
            get
            {
                return _positionMarker;
            }
        }

        public Player Player
        {
            get
            {
                return null;
            }
        }
    }
}
