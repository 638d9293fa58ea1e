/*
 * Scene component for a collectable item. It carries an event hub and subscribes itself to the
 * global item hub in Awake. An outline shows whether the item can be picked up: red when free
 * hands are fewer than the item's Weight, otherwise green. Collect runs a delayed pickup that
 * raises AboutToPickUp, plays an optional sound, waits, raises PickUpSuccess and deactivates the
 * object. Restore reactivates the object.
 */
using FMODUnity;
using Rewired;
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class ScavengeItem : MonoBehaviour, IHaveEventHub<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents>, IActorBrain
	{
		/// <summary>
		/// Assigned from outside through ScavengeItemData. Highlight reads its Weight, so it must
		/// be set before highlighting.
		/// </summary>
		ScavangeItemData _scavangeItemData;
		public SpriteRenderer outline = null;
		public string PickUpSoundPath;
		public Transform _positionMarker;
		protected EventHub<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents> _eventsHub = 
			new DictionaryEventHub<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents>(new ScavengeItemEventsComparer());
		
        private bool _canBeCollected = true;

        public virtual EventHub<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents> EventHub
		{
			get 
			{
				return _eventsHub;
			}
		}

		protected virtual void Awake()
		{
			GlobalScavengeItemEventsHub.I.Subscribe(this);
		}

		public ScavangeItemData ScavengeItemData 
		{
			get { return _scavangeItemData; }
			set { _scavangeItemData = value; }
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

		public string Name
		{
			get
			{
				return name;
			}
		}

		public Transform PositionMarker
		{
			get { return _positionMarker; }
			
		}

		/// <summary>
		/// Setting this shows or hides the outline. Disabling also resets the outline colour
		/// through DeHighLight.
		/// </summary>
		public bool CanBeCollected 
		{
			get
			{
				return _canBeCollected;
			}

			set
			{
				_canBeCollected = value;
				if(_canBeCollected)
				{
					outline.enabled = true;
				}
				else
				{
					outline.enabled = false;
					DeHighLight();
				}
			}
		}

		internal void SendEvent(ScavengeItemEvents e)
		{
			_eventsHub.Invoke(this, new EventHubArgument<ScavengeItemEvents>(e));
		}

		public void Highlight(int freeHands)
		{
			if (outline == null)
			{
				return;
			}
			var itemWeight = _scavangeItemData.Weight;
			// For example, an item with Weight 2 shows red with 1 free hand and green with 2.
			if (freeHands < itemWeight)
			{
				outline.color = Color.red;
			}
			else
			{
				outline.color = Color.green;
			}		

		}

		public void DeHighLight()
		{
			if (outline == null)
			{
				return;
			}
			outline.color = Color.white;
		}

		internal void Collect(float pickUpDelay)
		{
			StartCoroutine(DelayedCollect(pickUpDelay));
		}
		public void Restore()
		{
			gameObject.SetActive(true);
		}
		/// <summary>
		/// The event order matters to listeners: AboutToPickUp fires at once, and PickUpSuccess
		/// fires after the scaled-time delay, just before the object deactivates.
		/// </summary>
		IEnumerator DelayedCollect(float pickUpDelay)
		{
			SendEvent(ScavengeItemEvents.AboutToPickUp);

			if (!string.IsNullOrEmpty(PickUpSoundPath))
            {
				// One-shot sound at the world origin, played only when a path is set.
				RuntimeManager.PlayOneShot(PickUpSoundPath, Vector3.zero);
            }
			yield return new WaitForSeconds(pickUpDelay);
			
			SendEvent(ScavengeItemEvents.PickUpSuccess);
			gameObject.SetActive(false);
		}

        /// <summary>
        /// No input player is attached to an item.
        /// </summary>
        public Player Player => null;
    }
}
