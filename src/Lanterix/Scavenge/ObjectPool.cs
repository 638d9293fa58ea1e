/*
 * Inspector-configured pool entry holding a name, a prefab, a starting count and a stack filled at
 * runtime. Its runtime count can drift from the configured one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  [Serializable]
  public abstract class ObjectPoolEntry<T> where T : MonoBehaviour
  {
    [SerializeField]
    public string Name;
    [SerializeField]
    public T Prefab;
    [SerializeField]
    public int Count;
    [HideInInspector]
    internal Stack<T> pool;

    /// <summary>
    /// -1 marks the runtime count as unset. The getter then copies Count, so growth at runtime
    /// never alters the serialized Count.
    /// </summary>
    private int _runtimeCount = -1;

    public void ResetRuntimeCount()
    {
      _runtimeCount = Count;
    }

    public int RuntimeCount
    {
      get
      {
        if (_runtimeCount < 0)
        {
          _runtimeCount = Count;
        }

        return _runtimeCount;
      }
      set { _runtimeCount = value; }
    }
  }

  [Serializable]
  public class ParticleSystemEntry : ObjectPoolEntry<PoolableParticleSystem>
  {
  }
}
