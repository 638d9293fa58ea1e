/*
 * Declares a personality profile asset type that adds nothing to CharacterProperty beyond its menu
 * entry.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
	[CreateAssetMenu(menuName = "60 Lanterix!/Characters/New Personality Profile",
				fileName = "New Personality Profile")]
    public class PersonalityProfile : CharacterProperty
    {
        
    }
}
