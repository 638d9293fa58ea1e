/*
 * Adds colliders inside its trigger to the linked door's blockers, which keeps that door from
 * closing, and removes them on exit.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class SpaceDoorsBlock : MonoBehaviour
	{

		public SpaceDoors doors;

		void OnTriggerEnter(Collider other)
		{
			doors.blockersInDoors.Add(other.gameObject);
		}

		void OnTriggerExit(Collider other)
		{
			doors.blockersInDoors.Remove(other.gameObject);
		}
	}
}
