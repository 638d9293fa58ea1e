/*
 * Keeps a single scene-wide instance that, every frame, orients each registered Billboard's
 * container along the main camera's rotation and copies its top transform's z rotation onto the
 * billboard. Billboards add and remove themselves on visibility changes, and the set ignores
 * duplicate adds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class BillboardSystem : MonoBehaviour
	{      
		public static bool Exist = false;

		public static BillboardSystem I {
			get;
			protected set;
		}

		Camera _camera;
		Transform _cameraTransform;
		HashSet<Billboard> _billboards = new HashSet<Billboard> ();

		protected void Awake()
		{
			// A second instance removes only this component and leaves the first one as I.
			if (I != null) {
				Debug.LogError ("More than one BillboardSystem in scene.");
				Destroy (this);
				return;
			}
			I = this;
			Exist = true;


			_camera = Camera.main;
			_cameraTransform = _camera.transform;
		}

		protected void OnDestroy()
		{
			if (I == this) {
				Exist = false;
				I = null;
			}
			_billboards.Clear ();

		}

		public void RegisterBillboard(Billboard b)
		{
			_billboards.Add (b);
		}

		public void UnregiterBillboard(Billboard b)
		{
			_billboards.Remove (b);
		}

		void Update()
		{
			foreach (var billboardInstance in _billboards) {
				if (billboardInstance.amActive) {
					var t = billboardInstance.ContainerTransform;
					// The target is one unit along the camera's forward, since -back is forward,
					// so the container lies parallel to the view plane instead of pointing at the
					// camera position.
					t.LookAt (t.position + _cameraTransform.rotation * -Vector3.back, _cameraTransform.rotation * Vector3.up);
				}
				// This runs for inactive billboards too, so their z rotation still follows
				// TopTransform.
				var eulerRotation = billboardInstance.Transform.rotation.eulerAngles;
                
				billboardInstance.Transform.rotation = Quaternion.Euler(eulerRotation.x, eulerRotation.y, billboardInstance.TopTransform.rotation.eulerAngles.z);
			}
		}
	}
}
