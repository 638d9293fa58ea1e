/*
 * Event action that sets each enabled world-space position axis to a fresh sample from its range
 * and leaves disabled axes at their current world values; each sample is an absolute coordinate,
 * not an offset from the current one.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class SetRandomPositionAction : EventAction
    {
        public bool useX;
        public Range rangeX;

        public bool useY;
        public Range rangeY;

        public bool useZ;
        public Range RangeZ;

        protected override void Act(EventActionArgs args = null)
        {
            var position = this.transform.position;

            if (useX)
            {
                position.x = rangeX.RandomValue;
            }

            if (useY)
            {
                position.y = rangeY.RandomValue;
            }

            if (useZ)
            {
                position.z = RangeZ.RandomValue;
            }

            this.transform.position = position;
        }
    }
}
