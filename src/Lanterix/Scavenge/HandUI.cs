/*
 * Shows one hand-slot icon. Showing and filling it are delayed by a number of per-weight steps,
 * and HandUIEvents fire on its own event hub before and after each visual change. Init must run
 * first, because it builds the WaitForSeconds objects that the delay coroutines reuse. SetHands
 * and Show start a coroutine and return at once, while ClearHands and Hide act straight away.
 */
using RG.Lanterix.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public enum HandUIEvents
    {
        SetHands,       // when hands are set
        AboutToSetHands,// when hands are about to be set
        ClearHands,     // when hands are cleared
        AboutToClearHands,  // when hands are about to be cleared
        Show,           // when hands icon are shown
        PickUpFail_NotEnoughHands,  // when hand are not enough to pick up an item
        PickUpFail_NoItemAvailable,  // when there is no item available to pick up
    }

    /// <summary>
    /// Also acts as an IActorBrain, exposing its own transform, game object and name but no input
    /// player.
    /// </summary>
    public class HandUI : MonoBehaviour, IHaveEventHub<HandUI, EventHubArgument<HandUIEvents>, HandUIEvents>, IActorBrain
    {
        protected EventHub<HandUI, EventHubArgument<HandUIEvents>, HandUIEvents> _eventsHub = new DictionaryEventHub<HandUI, EventHubArgument<HandUIEvents>, HandUIEvents>(default(HandUIEventsComparer));
        
        public EventHub<HandUI, EventHubArgument<HandUIEvents>, HandUIEvents> EventHub { get { return _eventsHub; } }

        [SerializeField]
        private Image _img;
        /// <summary>
        /// Created once in Init and yielded again and again, so every delay coroutine shares these
        /// two instances.
        /// </summary>
        private WaitForSeconds _delayPerWeight;
        private WaitForSeconds _pickUpDelay;

        public Transform _positionMarker;
        public Transform PositionMarker { get { return _positionMarker; } }

        public void Init(float delayPerWeight, float pickupDelay)
        {
            _delayPerWeight = new WaitForSeconds(delayPerWeight);
            _pickUpDelay = new WaitForSeconds(pickupDelay);
        }

        public void SetHands(ScavangeItemData itemData, int index, Color32 color)
        {
            StartCoroutine(DelayedSetHands(itemData, index, color));
        }

        /// <summary>
        /// Waits index per-weight steps, raises AboutToSetHands, waits the pick-up delay, then
        /// raises SetHands and applies the sprite. With index 2, a 0.2 s step and a 0.5 s pick-up
        /// delay, AboutToSetHands fires at 0.4 s and SetHands at 0.9 s.
        /// </summary>
        IEnumerator DelayedSetHands(ScavangeItemData itemData, int index, Color32 color)
        {
            for (int i = 0; i < index; ++i)
            {
                yield return _delayPerWeight;
            }
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.AboutToSetHands));
            yield return _pickUpDelay;
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.SetHands));
            _img.sprite = itemData.handSprite;
            // Looks up a replacement by the item sprite's name and keeps the item's own sprite
            // when none is found. handSprite must be non-null, because its name is read here.
            var _newHand = ContentManager.GetSprite(_img.sprite.name);
            if (_newHand != null)
                _img.sprite = _newHand;
            _img.color = color;
        }

        /// <summary>
        /// Sets the tint back to white so the empty-hand sprite does not keep the previous item's
        /// colour.
        /// </summary>
        public void ClearHands(Sprite hand)
        {
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.ClearHands));
            _img.sprite = hand;
            _img.color = Color.white;
        }

        public void AboutToClearHands(Sprite hand)
        {
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.AboutToClearHands));
        }

        public void Show(int index)
        {
            StartCoroutine(DelayedShow(index));
        }

        public void NotEnoughHands()
        {
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.PickUpFail_NotEnoughHands));
        }

        public void NoItemAvailable()
        {
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.PickUpFail_NoItemAvailable));
        }

        /// <summary>
        /// With index 0 there is no wait, so the Show event and enabling happen in the same frame
        /// Show is called. A coroutine runs up to its first yield immediately.
        /// </summary>
        IEnumerator DelayedShow(int index)
        {
            for (int i = 0; i < index; ++i)
            {
                yield return _delayPerWeight;
            }
            _eventsHub.Invoke(this, new EventHubArgument<HandUIEvents>(HandUIEvents.Show));
            _img.enabled = true;
        }

        public void Hide()
        {
            // Coroutines from Show are not stopped here, so a show started earlier can enable the
            // image again afterwards.
            _img.enabled = false;
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        public Rewired.Player Player
        {
            get
            {
                return null;
            }
        }
        public string Name
        {
            get
            {
                return gameObject.name;
            }
        }
    }
}
