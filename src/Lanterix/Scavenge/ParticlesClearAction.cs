/*
 * Event action that clears live particles, children included, from the single ParticleSystem and
 * from each ParticleSystems entry; the single field may be null, but array entries must be
 * assigned.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class ParticlesClearAction : EventAction
  {
    public ParticleSystem ParticleSystem;
    public ParticleSystem[] ParticleSystems;

    protected override void Act(EventActionArgs args = null)
    {
      if (ParticleSystem != null)
      {
        ParticleSystem.Clear(true);
      }

      if (ParticleSystems != null)
      {
        for (int i = 0; i < ParticleSystems.Length; i++)
        {
          var ps = ParticleSystems[i];
          ps.Clear(true);
        }
      }
    }
  }
}
