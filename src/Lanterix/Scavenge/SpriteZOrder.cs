using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// Draws sprites lower on screen in front of higher ones by deriving sorting order from world
    /// y.
    /// </summary>
    public class SpriteZOrder : MonoBehaviour
    {
        /// <summary>
        /// Static sprites get their order once in Start; others recompute it every frame.
        /// </summary>
        public bool IsStatic;
        public float AnchorOffset;
        private SpriteRenderer Sprite;
        // Start is called before the first frame update
        void Start()
        {
            Sprite = GetComponent<SpriteRenderer>();
            AssignSortOrder();
        }

        // Update is called once per frame
        void Update()
        {
            if (!IsStatic)
            {
                AssignSortOrder();
            }
        }

        void AssignSortOrder()
        {
            // One order step per 0.05 units: y plus offset 1.0 gives -20, 1.04 rounds to -21.
            Sprite.sortingOrder = -Mathf.RoundToInt((transform.position.y + AnchorOffset) / 0.05f);
        }
    }
}
