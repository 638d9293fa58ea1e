/*
 * Event action that activates and plays the single ParticleSystem and each ParticleSystems entry,
 * children included. It starts one watcher coroutine per system, which deactivates that system's
 * GameObject once the burst has died out. Tinting goes through TryChangeToPlayerColor, which
 * leaves a system untouched when it is given no color.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;
using System.Collections;

namespace RG.Lanterix.Scavenge
{
  public class ParticleBurstAction : EventAction
  {
    public ParticleSystem ParticleSystem;
    public ParticleSystem[] ParticleSystems;
    public bool changeToPlayerColor;

    protected override void Act(EventActionArgs args = null)
    {
      Color32? playerColor = null;

      if (ParticleSystem != null)
      {
        if (changeToPlayerColor)
        {
          TryChangeToPlayerColor(ParticleSystem, playerColor);
        }

        ParticleSystem.gameObject.SetActive(true);
        ParticleSystem.Play(true);

        StartCoroutine(WatchIsPlayingAndTurnOff(ParticleSystem));
      }

      if (ParticleSystems != null)
      {
        for (int i = 0; i < ParticleSystems.Length; i++)
        {
          var ps = ParticleSystems[i];
          if (changeToPlayerColor)
          {
            TryChangeToPlayerColor(ps, playerColor);
          }

          ps.gameObject.SetActive(true);
          ps.Play(true);
          StartCoroutine(WatchIsPlayingAndTurnOff(ps));
        }
      }
    }

    /// <summary>
    /// Skips two frames before polling, then waits until IsAlive(true) reports no live particles on
    /// the system or its children.
    /// </summary>
    IEnumerator WatchIsPlayingAndTurnOff(ParticleSystem system)
    {
      yield return null;
      yield return null;

      while (system.IsAlive(true))
      {
        yield return null;
      }

      system.gameObject.SetActive(false);
    }

    private void TryChangeToPlayerColor(ParticleSystem ps, Color32? color)
    {
      if (color != null)
      {
        // main is a module handle, so assigning startColor through it changes the particle system
        // itself.
        var main = ps.main;
        var col = main.startColor;

        col = new ParticleSystem.MinMaxGradient(color.Value);

        main.startColor = col;
      }

    }
  }
}
