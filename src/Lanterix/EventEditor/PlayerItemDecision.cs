/*
 * Holds the item a player picked; its text form comes from the item's own ToString.
 */
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public class PlayerItemDecision : PlayerDecision
    {
        public IItem Result;

        public PlayerItemDecision()
        {

        }

        public override string ToString()
        {
            return Result.ToString();
        }
    }
}
