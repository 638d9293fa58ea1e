/*
 * Static Visible is true from an instance's Awake until its OnDestroy.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class EndGameRaycastCatcher : MonoBehaviour
    {
        public static bool Visible = false;

        private void Awake()
        {
            Visible = true;
        }

        private void OnDestroy()
        {
            Visible = false;
        }
    }
}
