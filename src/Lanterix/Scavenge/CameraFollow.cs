/*
 * Each physics step moves this object part of the way toward a followed object's position plus
 * Offset, so the follow is smoothed.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class CameraFollow : MonoBehaviour
	{
		#region PRIVATE_MEMBERS
		[SerializeField]
		private GameObject _followedObject;
		#endregion

		#region PUBLIC_MEMBERS
		[SerializeField]
		public float Speed;
		[SerializeField]
		public Vector3 Offset;

		#endregion

		#region MONOBEHAVIOUR_METHODS
		void FixedUpdate() {
			// The Lerp factor is Speed times the step time and is clamped to 1. For example, Speed
			// 5 with a 0.02 s step closes 10% of the gap.
			transform.position = Vector3.Lerp(transform.position, _followedObject.transform.position + Offset, Speed * Time.deltaTime);
		}
		#endregion
	}
}
