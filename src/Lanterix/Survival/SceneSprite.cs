/*
 * Asset holding one sprite to show in a scene slot.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/New Scene Sprite")]
    public class SceneSprite : ScriptableObject
    {
        public Sprite SpriteToBeDisplayedInSlot;
    } 
}
