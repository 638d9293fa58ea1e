/*
 * Fades walls and environment pieces that lie between an origin and a target. Once SetTarget has
 * been called, and while the ship generator's TransparentWalls flag is on, CameraTransparency
 * casts a ray toward the target each frame. Every hit tagged Walls or Enviroment that carries an
 * ICameraTransparent component is told to become transparent. Both implementations lower alpha and
 * start a 0.2 second coroutine that restores full opacity. Each repeat call restarts that timer,
 * so an object stays faded only while hits keep arriving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[RequireComponent(typeof(Camera))]
	public class CameraTransparency : MonoBehaviour
	{
		[SerializeField] Transform _raycastOrigin;
		[SerializeField] float _raycastLength;
		Transform _target;
		Vector3 _direction;
		bool _inited;

		/// <summary>
		/// Fixed buffer for RaycastNonAlloc: hits beyond 64 in one frame are not stored.
		/// </summary>
		RaycastHit[] rays = new RaycastHit[64];
		/// <summary>
		/// Caches the lookup per transform, null results included, so objects without the interface
		/// are never queried twice.
		/// </summary>
		Dictionary<Transform, ICameraTransparent> _cache = new Dictionary<Transform, ICameraTransparent> ();

		public void SetTarget(Transform target)
		{
			_target = target;
			_inited = true;
		}

		void Update()
		{
			if (_inited == false) {
				return;
			}

            if (ShipGenerator.I.TransparentWalls==false)
            {
                return;
            }

			if (_target == null) {
				return;
			}
			_direction = _target.position - _raycastOrigin.position;
			
			// The ray length is _raycastLength rather than the distance to the target. A layer
			// mask of -1 tests every layer, and trigger colliders are skipped.
			int raycastHits = Physics.RaycastNonAlloc (_raycastOrigin.position, _direction, rays, _raycastLength, -1, QueryTriggerInteraction.Ignore);
			Debug.DrawRay (_raycastOrigin.position, _direction, Color.red);
			for (int i = 0; i < raycastHits; i++) {
				Transform t = rays [i].transform;
				if (t.CompareTag ("Walls") || t.CompareTag("Enviroment")) {
					var transparent = GetTransparent (t);
					// Casting to UnityEngine.Object uses Unity's overloaded null check, which also
					// treats destroyed components as null.
					if ((transparent as Object) != null) {
						transparent.SetTransparent ();
					}
    		}
			}
		}


		ICameraTransparent GetTransparent(Transform t)
		{
			ICameraTransparent transparent= null;
			if (_cache.TryGetValue(t,out transparent) == false) {
				transparent = t.GetComponent <ICameraTransparent>();
				_cache.Add (t, transparent);
			}

			return transparent;
		}
	}

	/// <summary>
	/// Fades every child Renderer by setting the _Color alpha to TransparentValue. Reading
	/// .material gives each renderer its own material instance.
	/// </summary>
	public class CameraTransparencyObject : MonoBehaviour , ICameraTransparent
	{
		public bool IsTransparent;
		public float TransparentValue = 0.5f;

		Coroutine _coroutine;

		public void SetTransparent()
		{
			IsTransparent = true;
			Renderer[] renderers = transform.GetComponentsInChildren<Renderer> ();
			
			if (renderers.Length == 0) {
				return;
			}

			for (int i = 0; i < renderers.Length; i++) {
				var c = renderers [i].material.GetColor ("_Color");
				renderers [i].material.SetColor ("_Color", new Color (c.r, c.g, c.b, TransparentValue));
			}

			if (_coroutine != null) {
				StopCoroutine (_coroutine);
			}
			_coroutine = StartCoroutine (SetTransparencyOff ());
		}

		IEnumerator SetTransparencyOff()
		{
			yield return new WaitForSeconds (0.2f);
			IsTransparent = false;

			Renderer[] renderer = transform.transform.GetComponentsInChildren<Renderer> ();
			if (renderer.Length == 0) {
				yield return null;
			}
			for (int i = 0; i < renderer.Length; i++) {
				var c = renderer [i].material.GetColor ("_Color");
				renderer [i].material.SetColor ("_Color", new Color (c.r, c.g, c.b, 1f));
			}
		}
	}

	/// <summary>
	/// Swaps the wall renderer between the Wall's opaque and transparent material arrays. Alpha is
	/// written into those Material objects themselves, so any other renderer that uses them sees
	/// the change.
	/// </summary>
	public class CameraTransparencyWall : MonoBehaviour, ICameraTransparent
	{
		public bool IsTransparent;

		public MeshRenderer WallRenderer;
		public Wall Wall;

        Coroutine _coroutine;
		public float TransparentValue = 0.5f;

		private void Awake()
		{
			// Awake and OnDestroy both reset both material sets to alpha 1, so the wall starts and
			// ends opaque.
			Wall.SetupMaterials();

			SetAlpha(1f);
			SetAlpha_TransparentMaterials(1f);
		}

		private void OnDestroy()
		{
			SetAlpha(1f);
			SetAlpha_TransparentMaterials(1f);
		}

		void SetAlpha_TransparentMaterials(float alpha)
		{
			var materials = Wall.TransparentMaterials;

			for (int i = 0; i < materials.Length; i++)
			{
				if (materials[i] == null)
				{
					continue;
				}

				var c = materials[i].GetColor("_Color");
				materials[i].SetColor("_Color", new Color(c.r, c.g, c.b, alpha));
			}
		}


		void SetAlpha(float alpha)
		{
			// Alpha 1 or above selects the opaque set; anything lower selects the transparent set.
			if (alpha >= 1f)
			{
				var materials = Wall.OpaqueMaterials;

				for (int i = 0; i < materials.Length; i++)
				{
					if (materials[i] == null)
					{
						continue;
					}

					var c = materials[i].GetColor("_Color");
					materials[i].SetColor("_Color", new Color(c.r, c.g, c.b, alpha));
				}
				WallRenderer.sharedMaterials = materials;
			}
			else
			{
				var materials = Wall.TransparentMaterials;

				for (int i = 0; i < materials.Length; i++)
				{
					if (materials[i] == null)
					{
						continue;
					}

					var c = materials[i].GetColor("_Color");
					materials[i].SetColor("_Color", new Color(c.r, c.g, c.b, alpha));
				}
				WallRenderer.sharedMaterials = materials;
			}
		}

		/// <summary>
		/// Nothing happens when the wall disallows transparency. The events flag controls only
		/// whether Wall.OnTransparent fires; the fade and the timer happen either way.
		/// </summary>
		public void SetTransparent(bool events)
		{
			if (Wall.CanBeTransparent == false)
			{
				return;
			}

			IsTransparent = true;

			if (events)
			{
				Wall.OnTransparent.Invoke(Wall);
			}

			SetAlpha(TransparentValue);

			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
			}
			_coroutine = StartCoroutine(SetTransparencyOff());
		}

		public void SetTransparent()
		{
			SetTransparent(true);
		}

		IEnumerator SetTransparencyOff()
		{
			yield return new WaitForSeconds(0.2f);
			IsTransparent = false;

			SetAlpha(1f);
			SetAlpha_TransparentMaterials(1f);
		}
	}
}
