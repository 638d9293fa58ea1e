/*
 * Plays a pooled effect made of one or more particle systems. Once all of them have finished, it
 * deactivates the effect and returns it to the shared pool under PoolName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class PoolableParticleSystem : MonoBehaviour
  {
    public string PoolName;
    public ParticleSystem ParticleSystem;
    public ParticleSystem[] ParticleSystems;
    
    /// <summary>
    /// Number of watch coroutines still running. Each one increments it before its first yield,
    /// which runs inside StartCoroutine, so every watcher is counted before any can finish.
    /// </summary>
    private int _systemCounter;

    public void PlayAtPosition(Vector3 position)
    {
      transform.position = position;
      Play();
    }
    
    public void Play()
    {
      gameObject.SetActive(true);
      if (ParticleSystem != null)
      {
        ParticleSystem.Play(true);
        StartCoroutine(WatchIsPlayingAndTurnOff(ParticleSystem));
      }

      if (ParticleSystems != null)
      {
        for (int i = 0; i < ParticleSystems.Length; i++)
        {
          var system = ParticleSystems[i];
          system.Play(true);
          StartCoroutine(WatchIsPlayingAndTurnOff(system));
        }
      }
    }

    IEnumerator WatchIsPlayingAndTurnOff(ParticleSystem system)
    {
      _systemCounter++;
      // Checks start two frames after Play. IsAlive(true) also counts child systems.
      yield return null;
      yield return null;
      while (system.IsAlive(true))
      {
        yield return null;
      }

      _systemCounter--;
      if (_systemCounter == 0)
      {
        gameObject.SetActive(false);
        ParticleSystemPool.I.PoolObject(PoolName, this);
      }
    }
  }
}
