/*
 * Holds a chosen resource and a UseResource flag; the class is Serializable, and its text form
 * comes from the resource's ToString.
 */
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    public class PlayerResourceDecision : PlayerDecision
    {
        public GameResource Result;
        public bool UseResource;

        public PlayerResourceDecision()
        {

        }

        public override string ToString()
        {
            return Result.ToString();
        }
    }
}
