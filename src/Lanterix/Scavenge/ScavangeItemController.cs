using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// This is the controller for an item generated in the scavenge scene
    /// </summary>
    public class ScavangeItemController : MonoBehaviour
    {
        public int Weight;
        [SerializeField]
        private SpriteRenderer _outline;

        private Color _original;
        
        void Awake()
        {
            // Reading the material creates a per-renderer instance, so the colour change affects
            // only this item.
            _original = _outline.material.GetColor("_Color3");
        }

        public void Activate(bool activate)
        {
            _outline.material.SetColor("_Color3", activate ? Color.red : _original);
        }
    }
}
