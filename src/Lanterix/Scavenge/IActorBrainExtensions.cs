/*
 * Returns the brain's PositionMarker position when one is assigned, otherwise its Transform
 * position.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public static class IActorBrainExtensions
  {
    public static Vector3 GetPosition(this IActorBrain brain)
    {
      if (brain.PositionMarker == null)
      {
        return brain.Transform.position;
      }

      return brain.PositionMarker.position;
    }
  }
}
