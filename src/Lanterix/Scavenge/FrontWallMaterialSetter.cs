/*
 * Gives the assigned wall its front materials during Awake, or as soon as the wall reports its
 * materials set up.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class FrontWallMaterialSetter : MonoBehaviour
    {
        public Wall Wall;
        public Material TransparentMaterial;
        public Material Material;

        private void Awake()
        {
            if (Wall.AreMaterialsSetUp)
            {
                Wall.SetFrontMaterial(TransparentMaterial, Material);
            }
            else
            {
                // Deferred to a one-time callback because the wall's materials aren't set up yet.
                Wall.OnMaterialsSetUp.AddOneTime(SetFrontMaterial);
            }
        }

        void SetFrontMaterial(Wall wall)
        {
            Wall.SetFrontMaterial(TransparentMaterial, Material);
        }
    }
}
