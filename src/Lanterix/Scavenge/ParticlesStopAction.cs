/*
 * Event action that stops emission on the single ParticleSystem and on every ParticleSystems
 * entry, children included. With Clear it also removes particles already emitted, so the effect
 * vanishes at once instead of fading out.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class ParticlesStopAction : EventAction
  {
    public ParticleSystem ParticleSystem;
    public ParticleSystem[] ParticleSystems;
    public bool Clear;

    protected override void Act(EventActionArgs args = null)
    {
      if (ParticleSystem != null)
      {
        ParticleSystem.Stop(true);
      }

      if (Clear && ParticleSystem != null)
      {
        ParticleSystem.Clear(true);
      }

      if (ParticleSystems != null)
      {
        for (int i = 0; i < ParticleSystems.Length; i++)
        {
          ParticleSystems[i].Stop(true);

          if (Clear)
          {
            ParticleSystems[i].Clear(true);
          }
        }
      }


    }
  }
}
