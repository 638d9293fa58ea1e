/*
 * Trigger at the rescue pod entrance. It notifies an entering or leaving PlayerController and then
 * publishes the matching event through its hub. It also supplies the actor data IActorBrain
 * requires; PositionMarker comes from a serialized field, and no Rewired player is given.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class RescurePodEntrance : MonoBehaviour ,IHaveEventHub<RescurePodEntrance, EventHubArgument<RescurePodEntranceEvents>, RescurePodEntranceEvents>, IActorBrain
	{
		public Transform _positionMarker;

		protected EventHub<RescurePodEntrance, EventHubArgument<RescurePodEntranceEvents>, RescurePodEntranceEvents> _eventsHub = new DictionaryEventHub<RescurePodEntrance, EventHubArgument<RescurePodEntranceEvents>, RescurePodEntranceEvents>(default(RescurePodEntranceEventsComparer));
		public EventHub<RescurePodEntrance, EventHubArgument<RescurePodEntranceEvents>, RescurePodEntranceEvents> EventHub
		{
			get { return _eventsHub; }
		}

		void OnTriggerEnter(Collider player)
		{
			// Colliders without a PlayerController only raise the event.
			var playerController = player.GetComponent<PlayerController>();
			if (playerController != null)
				playerController.RescuePodEnter();
			SendEvent(RescurePodEntranceEvents.Actor_OnTriggerEnter);
		}

		void OnTriggerExit(Collider player)
		{
			var playerController = player.GetComponent<PlayerController>();
			if (playerController != null)
				playerController.RescuePodExit();
			// The player is notified before the event, in the same order as on enter.
			SendEvent(RescurePodEntranceEvents.Actor_OnTriggerExit);
		}

		/// <summary>
		/// Internal, so other code in the assembly can raise these events without a trigger.
		/// </summary>
		internal void SendEvent(RescurePodEntranceEvents e)
		{
			_eventsHub.Invoke(this, new EventHubArgument<RescurePodEntranceEvents>(e));
		}

		public Transform Transform
		{
			get { return transform;  }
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
		/// Always null for this actor.
		/// </summary>
		public Rewired.Player Player
		{
			get { return null; }
		}
	}
}
