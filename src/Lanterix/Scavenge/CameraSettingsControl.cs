/*
 * Setters that change this object's rotation, the camera's field of view, and a CameraFollow's
 * speed and offset while the game runs.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class CameraSettingsControl : MonoBehaviour
	{

		#region PUBLIC_MEMBERS
		[SerializeField]
		public Camera Camera;
		[SerializeField]
		public CameraFollow Follow;
		#endregion

		#region PUBLIC_METHODS
		public void SetCameraRotation(Vector3 rot)
		{
			// Angles are Euler degrees, and they replace the current rotation rather than adding
			// to it.
			transform.rotation = Quaternion.Euler(rot);
		}
		public void SetCameraOffset(Vector3 offset)
		{
			Follow.Offset = offset;
		}
		public void SetCameraFov(float fov)
		{
			Camera.fieldOfView = fov;
		}
		public void SetCameraSpeed(float speed)
		{
			Follow.Speed = speed;
		}
		#endregion
	}
}
