/*
 * Event action that fetches a pooled particle effect by PoolName and plays it at a position chosen
 * by EffectTarget: this component's transform, the args' Actor or the args' Target. The cases that
 * need args log an error and spawn nothing when args or Target are missing.
 */
using System;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Selects where PoolableParticleBurstAction places its effect.
  /// </summary>
  public enum EffectTarget
  {
    Action,
    Actor,
    Target
  }

  public class PoolableParticleBurstAction : EventAction
  {
    public string PoolName;
    public EffectTarget EffectTarget;

    protected override void Act(EventActionArgs args = null)
    {
      // Stays at the world origin if EffectTarget holds a value outside the three cases.
      var pos = new Vector3();

      switch (EffectTarget)
      {
        case EffectTarget.Action:
          {
            pos = this.transform.position;
            break;
          }
        case EffectTarget.Actor:
          {
            if (args == null)
            {
              Debug.LogErrorFormat("PoolableParticleBurstAction EffectTarget:Actor but args are null");
              return;
            }

            pos = args.Actor.GetPosition();
            break;
          }
        case EffectTarget.Target:
          {
            if (args == null)
            {
              Debug.LogErrorFormat("PoolableParticleBurstAction EffectTarget:Target but args are null");
              return;
            }

            if (args.Target == null)
            {
              Debug.LogErrorFormat("PoolableParticleBurstAction EffectTarget:Target but Target is null");
              return;
            }

            pos = args.Target.GetPosition();
            break;
          }
      }

      var fx = ParticleSystemPool.I.GetObjectForType(PoolName, false);
      fx.PlayAtPosition(pos);
    }
  }
}
