/*
 * Applies the transparent and regular materials to the back of the assigned wall once, at Start.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class BackWallMaterialSetter : MonoBehaviour
    {
        public Wall Wall;
        public Material TransparentMaterial;
        public Material Material;

        private void Start()
        {
            Wall.SetBackMaterial(TransparentMaterial, Material);
        }
    }
}
