/*
 * Keeps a shadow object flat on the ground under its actor. The shadow is pinned to height 0.01,
 * optionally rotated to lie flat, and shrunk as the actor rises. Base scale and horizontal offset
 * are captured in Start, after Awake has applied the flat rotation.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class ShadowForActor : MonoBehaviour
    {
        public enum ShadowFallowType
        {
            Transform
        };

        public GameObject shadow;
        public ShadowFallowType fallowType;

        static Vector3 SHADOW_ROTATION = new Vector3(90f, 0f, 0f);

        private Vector3 baseScale;
        private Vector3 basePivot = Vector3.zero;
        private Transform _shadowTransform;
        private Transform _transform;
        private bool _shadowTransformDifferentFromTransform;
       
        /// <summary>
        /// Flips every frame, so the scale is recomputed only every other frame.
        /// </summary>
        private bool _flipUpdate;

        public bool IsParentRotating = true;
        public float scallerDivide = 3f;
        public bool RotateTo90 = true;

        void Awake()
        {
            _transform = transform;
            _shadowTransform = shadow.transform;
            if (RotateTo90)
            {
                _shadowTransform.eulerAngles = SHADOW_ROTATION;
            }
            _shadowTransformDifferentFromTransform = _transform != _shadowTransform;
        }

        void Start()
        {
            baseScale = _shadowTransform.localScale;

            if (fallowType == ShadowFallowType.Transform)
            {
                basePivot = _shadowTransform.localPosition;
                basePivot.y = 0f;
            }            
        }

        void Update()
        {            
            _flipUpdate = !_flipUpdate;
            if (_flipUpdate)
            {
                var value = scallerDivide;
                value = _transform.position.y;
                // Example: with scallerDivide 3, a height of 3 gives t = 1 and a factor of 1 / 1.9
                // ≈ 0.53. At t of 0.1 or less the base scale is kept, and at t = 0.1 the formula
                // also gives exactly 1.
                var t = value / scallerDivide;

                var tx = 1f;
                if (t > 0.1f)
                    tx = 1f / (t + 0.9f);
                _shadowTransform.localScale = baseScale * tx;
            }

            if (IsParentRotating && RotateTo90)
            {
                _shadowTransform.eulerAngles = SHADOW_ROTATION;
            }

            Vector3 shadowPosition;
		    // A separate shadow object follows the actor's position plus the stored offset, which
		    // has y zeroed. Otherwise the shadow keeps its own x and z.
		    if (fallowType == ShadowFallowType.Transform && _shadowTransformDifferentFromTransform)
            {
			    shadowPosition = _transform.position + basePivot;
		    }
		    else
            {
			    shadowPosition = _shadowTransform.position;			
		    }
		    shadowPosition.y = 0.01f;
		    _shadowTransform.position = shadowPosition;            
        }

        /// <summary>
        /// Deactivating this GameObject as well stops Update until ShowShadow reactivates it.
        /// </summary>
        public void HideShadow()
        {
            shadow.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        public void ShowShadow()
        {
            shadow.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }
    }
}
