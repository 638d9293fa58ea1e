/*
 * A need asset is a character property that adds one inspector flag, exposed read-only, saying
 * whether the captain may have it.
 */
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Need", menuName = "60 Lanterix!/Characters/New Need")]
    public class CharacterNeed : CharacterProperty
    {
        [SerializeField]
        private bool _canBeHadByCaptain = true;
        public bool CanBeHadByCaptain { get { return _canBeHadByCaptain; } }
    }
}
