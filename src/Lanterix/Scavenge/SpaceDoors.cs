/*
 * Drives a space door's look and motion. Each operational state maps to a DoorTypeMaterial entry
 * that gives the door materials, the light sprite and the animation clip names. Working doors open
 * when any collider enters the trigger, and close once no entered colliders and no blockers
 * remain. Damaged doors instead run a timed loop that fills and drains the light strips and
 * toggles the door, waiting for blockers before the second toggle of each loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[Serializable]
	class DoorTypeMaterial
	{
		public Material materialA;
		public Material materialB;
		public Sprite lights;
		public DoorOperationalState state;
		public string DoorOpeningClipName;
		public string DoorClosingClipName;
	}

	public class SpaceDoors : MonoBehaviour
	{
		public DoorOperationalState doorOperational;

		[SerializeField]
		List<DoorTypeMaterial> materials;
		Animator animator;
		public MeshRenderer doorA;
		public MeshRenderer doorB;

		public string DoorOpeningSoundPath = "event:/Scavenge/SFX/Rooms/Door";

		string _doorOpeningClipName;
		string _doorClosingClipName;

		bool _areOpen = false;
		public SpriteRenderer[] lightsA;
		public SpriteRenderer[] lightsB;

		public float closedTime = 3f;
		public float openedTime = 3f;

		List<GameObject> playerInRange = new List<GameObject>();
		public List<GameObject> blockersInDoors = new List<GameObject>();
		private void Start()
		{
			animator = GetComponent<Animator>();
			SetDoorState(doorOperational);
		}

		/// <summary>
		/// Only the first entry matching the state is applied; with no match, the previous
		/// materials and clip names stay. StopAllCoroutines ends any running damage cycle, and
		/// setting Damaged again restarts it with the light count starting from zero.
		/// </summary>
		public void SetDoorState(DoorOperationalState state)
		{
			doorOperational = state;
			StopAllCoroutines();
			foreach (var data in materials)
			{
				if (data.state == doorOperational)
				{
					doorA.material = data.materialA;
					doorB.material = data.materialB;
					_doorClosingClipName = data.DoorClosingClipName;
					_doorOpeningClipName = data.DoorOpeningClipName;
					
					foreach (var light in lightsA)
					{
						light.sprite = data.lights;
					}
					
					foreach (var light in lightsB)
					{
						light.sprite = data.lights;
					}
					break;
				}
			}

			if (state == DoorOperationalState.Damaged)
			{
				StartCoroutine(CycleDoorState());
			}
		}

		[ContextMenu("Change door to cycle")]
		void ChangeDoorToCycle()
		{
			SetDoorState(DoorOperationalState.Damaged);
		}

		[ContextMenu("Change door to closed")]
		void ChangeDoorToClose()
		{
			SetDoorState(DoorOperationalState.NonWorking);
		}

		[ContextMenu("Change door to open")]
		void ChangeDoorToOpen()
		{
			SetDoorState(DoorOperationalState.Working);
		}
		
		IEnumerator CycleDoorState()
		{
			while (true)
			{
				// Each light comes on after closedTime divided by the light count, for example 3 s
				// over 4 lights is 0.75 s per light. lightsB is indexed alongside lightsA, so it
				// needs at least as many entries.
				float singleLightTime = closedTime / lightsA.Length;
				float timer = 0f;
				int lightsUp = 0;
				while (lightsUp < lightsA.Length)
				{
					while (timer < singleLightTime)
					{
						timer += Time.deltaTime;
						yield return null;
					}

					lightsA[lightsUp].enabled = true;
					lightsB[lightsUp].enabled = true;
					timer = 0f;
					++lightsUp;
				}

				// Toggles the door through the bool overload, which does not stop this coroutine.
				SetDoorState(_areOpen ? false : true);

				singleLightTime = openedTime / lightsA.Length;
				timer = 0f;
				lightsUp = lightsA.Length;
				while (lightsUp > 0)
				{
					while (timer < singleLightTime)
					{
						timer += Time.deltaTime;
						yield return null;
					}
					--lightsUp;
					lightsA[lightsUp].enabled = false;
					lightsB[lightsUp].enabled = false;
					timer = 0f;
				}
				
				// While any blocker is present, the door keeps its current state.
				while (blockersInDoors.Count != 0)
				{
					yield return null;
				}

				SetDoorState(_areOpen ? false : true);
			}
		}



		private void OnTriggerEnter(Collider other)
		{
			// Doors that are not Working ignore triggers, so the player list only changes in the
			// Working state.
			if (doorOperational != DoorOperationalState.Working)
			{
				return;
			}
			playerInRange.Add(other.gameObject);
			if (!_areOpen)
			{
				SetDoorState(true);	
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (doorOperational != DoorOperationalState.Working)
			{
				return;
			}
			playerInRange.Remove(other.gameObject);
			// The door closes only when both the player list and the blocker list are empty.
			if (this.playerInRange.Count == 0 && this.blockersInDoors.Count == 0)
			{
				SetDoorState(false);
			}
		}

		/// <summary>
		/// The sound plays only on a change from closed to open and only when a path is set; the
		/// clip names come from the last applied state entry.
		/// </summary>
		void SetDoorState(bool open)
		{
			
			if (open)
			{
				if (!this._areOpen && !string.IsNullOrEmpty(DoorOpeningSoundPath))
				{
					RuntimeManager.PlayOneShot(DoorOpeningSoundPath, transform.position);
				}
				animator.Play(_doorOpeningClipName);
			}
			else
			{
				animator.Play(_doorClosingClipName);
			}
			_areOpen = open;
		}
	}
}
