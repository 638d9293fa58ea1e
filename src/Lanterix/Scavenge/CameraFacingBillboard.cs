using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	// CameraFacingBillboard attached to the panel prefab should
	//			cause the panel to always face the camera.
	// In this case snaps to behind the camera instead of facing
	//			it head on.

	public class CameraFacingBillboard : MonoBehaviour
	{
		public Camera m_Camera;

		void Awake()
		{
			m_Camera = Camera.main;
		}

		/// <summary>
		/// Matches the camera's forward and up every frame, so the panel's forward points the same
		/// way the camera looks.
		/// </summary>
		void Update()
		{
			transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
			m_Camera.transform.rotation * Vector3.up);
		}
	}
}
