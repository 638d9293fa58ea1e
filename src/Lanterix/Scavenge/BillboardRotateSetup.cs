/*
 * Once, in Start, turns the object to share the main camera's rotation, which Awake caches, so it
 * then stays fixed.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class BillboardRotateSetup : MonoBehaviour
	{
		private Camera _Camera;

		void Awake()
		{
			_Camera = Camera.main;
		}
		void Start()
		{
			transform.LookAt(transform.position + _Camera.transform.rotation * Vector3.forward,
				_Camera.transform.rotation * Vector3.up);
		}
	}
}
