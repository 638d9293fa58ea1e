/*
 * A wall that registers with ShipGenerator at Start and always reports it can be transparent,
 * ignoring assignments.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class BottomCorridorWall : Wall
    {

        void Start()
        {
            ShipGenerator.I.RegisterCorridorWall(this);
        }

        public override bool CanBeTransparent { get => true; set { } }
    }
}
