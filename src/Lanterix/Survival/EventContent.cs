/*
 * Base for event content pieces; SetParent keeps local transform values rather than world ones.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public abstract class EventContent : MonoBehaviour
    {
        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
        }
    }
}
