/*
 * Wraps the object in a generated container so BillboardSystem can turn the container toward the
 * camera. The object registers with the system only while Unity reports it visible to a camera,
 * and only when a system exists.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	public class Billboard : MonoBehaviour
	{
		public bool amActive;

		public Transform Transform { get; set; }

		public Transform ContainerTransform { get; set; }

		public Transform TopTransform {
			get {
				return TopObject;
			}
		}

		public bool autoInit = true;
		GameObject myContainer;
		[SerializeField] private Transform TopObject;


		void Awake()
		{
			if (autoInit) {
				amActive = true;
			}

			Transform = transform;
			myContainer = new GameObject ();
			ContainerTransform = myContainer.transform;
			ContainerTransform.parent = Transform.parent;
			myContainer.name = "GRP_" + gameObject.name;
			ContainerTransform.position = Transform.position;
			// Setting the parent keeps the world pose, so the object ends up at the container's
			// origin and rotating the container turns it in place.
			Transform.parent = ContainerTransform;
		}

		private void OnBecameVisible()
		{
			if (BillboardSystem.Exist) {
				BillboardSystem.I.RegisterBillboard (this);
			}
		}

		private void OnBecameInvisible()
		{
			if (BillboardSystem.Exist) {
				BillboardSystem.I.UnregiterBillboard (this);
			}
		}

	}
}
