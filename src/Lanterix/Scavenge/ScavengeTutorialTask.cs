/*
 * Base for the tutorial steps run by the tutorial driver. TaskStart resets the hint timer and
 * reports Started on the task's own event hub. TaskUpdate, called every frame, shows the task's
 * hints in order. InvokeSuccess fires OnSuccess, which the driver uses to move on, and reports
 * Finished on the hub. Subclasses that override TaskStart and TaskUpdate must call the base
 * versions for hints and events to work.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// One timed hint: Time is the wait since the previous hint, and Duration is how long its text
    /// stays up.
    /// </summary>
    [System.Serializable]
    public class ScavengeTutorialHint
    {
        public float Time;
        public float Duration;
        public I2.Loc.LocalizedString TextLoc;
        public Sprite Sprite;
        public Sprite ScreenSprite;
        public TMPro._VerticalAlignmentOptions alignment = TMPro._VerticalAlignmentOptions.Middle;
    }

    [System.Serializable]
    public abstract class ScavengeTutorialTask : MonoBehaviour, IHaveEventHub<ScavengeTutorialTask, EventHubArgument<TutorialTaskEvents>, TutorialTaskEvents>, IActorBrain
    {
        #region ACTORBRAIN

        public Transform _positionMarker;
        public List<ScavengeTutorialHint> Hints;

        /// <summary>
        /// A per-key hub, so listeners can subscribe to Started or Finished separately.
        /// </summary>
        protected EventHub<ScavengeTutorialTask, EventHubArgument<TutorialTaskEvents>, TutorialTaskEvents> _eventsHub
            = new DictionaryEventHub<ScavengeTutorialTask, EventHubArgument<TutorialTaskEvents>, TutorialTaskEvents>(new TutorialTaskEventsComparer());

        public virtual EventHub<ScavengeTutorialTask, EventHubArgument<TutorialTaskEvents>, TutorialTaskEvents> EventHub
        {
            get { return _eventsHub; }
        }

        public Transform Transform
        {
            get { return transform; }
        }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        public string Name
        {
            get { return gameObject.name; }
        }

        public Transform PositionMarker
        {
            get { return _positionMarker; }
        }

        /// <summary>
        /// Tasks have no Rewired player of their own.
        /// </summary>
        public Rewired.Player Player
        {
            get { return null; }
        }
        #endregion

        public GenericEvent OnSuccess = new GenericEvent();

        protected HintAnnouncer _hintAnnouncer;

        private float _counter;
        private int _hintIndex;

        protected void InvokeSuccess()
        {
            OnSuccess.Invoke();
            _eventsHub.Invoke(this, new EventHubArgument<TutorialTaskEvents>(TutorialTaskEvents.Finished));
        }

        public virtual void TaskStart(ScavengeManager manager, HintAnnouncer hintAnnouncer)
        {
            _hintAnnouncer = hintAnnouncer;
            _counter = 0;
            _hintIndex = 0;

            _eventsHub.Invoke(this, new EventHubArgument<TutorialTaskEvents>(TutorialTaskEvents.Started));
        }

        public virtual void TaskUpdate()
        {
            if(_hintIndex < Hints.Count)
            {
                _counter += UnityEngine.Time.deltaTime;

                ScavengeTutorialHint hint = Hints[_hintIndex];

                // Subtracting Time keeps the leftover, so hints with Time 2 and 3 appear about 2
                // and 5 seconds after start.
                if (_counter > hint.Time)
                {
                    _hintAnnouncer.Announce(hint);
                    _hintIndex++;
                    _counter -= hint.Time;
                }
            }
        }
    }
}
