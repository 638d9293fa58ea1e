/*
 * A single persistent pool of particle-system instances, keyed by entry name. Awake registers the
 * first pool, detaches it so it survives scene loads, and starts a coroutine that pre-instantiates
 * each entry's count of copies. GetObjectForType pops a stored copy, or instantiates a fresh one
 * if none is usable. Copies come back through the public PoolObject, which may grow the entry's
 * runtime count or destroy surplus copies. Requests made before initialization finishes get null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class ParticleSystemPool : MonoBehaviour
  {
    public List<ParticleSystemEntry> Entries;

    public static ParticleSystemPool I { get; private set; }
    public bool Initialized { get { return _initialized; } }

    Dictionary<string, ParticleSystemEntry>  _dict = new Dictionary<string, ParticleSystemEntry>();

    private bool _initialized;
    private Transform Transform;

    void Awake()
    {
      // A later instance only deactivates itself, so the first registered pool stays the one
      // reached through I.
      if (I != null)
      {
        gameObject.SetActive(false);
        return;
      }

      I = this;
      
      Transform = transform;
      // DontDestroyOnLoad only applies to root objects, so the pool is unparented first.
      Transform.parent = null;
      
      DontDestroyOnLoad(gameObject);
      
      StartCoroutine(Initialize(Entries));
    }

    /// <summary>
    /// All entries are set up in the first pass of the inner loop. Two frames then pass before
    /// Initialized becomes true, and requests in that window are refused.
    /// </summary>
    private IEnumerator Initialize(IList<ParticleSystemEntry> entries, Action callback = null)
    {
      int entryI = 0;
      if (entries != null)
      {
        while (entryI < entries.Count)
        {
          while (entryI < entries.Count)
          {
            var entry = entries[entryI];
            Initialize(entry);

            entryI++;
          }

          yield return null;
        }
      }

      yield return null;
      _initialized = true;

      if (callback != null)
      {
        callback();
      }
    }

    private void Initialize(ParticleSystemEntry entry, Action callback = null)
    {
      if (_dict.ContainsKey(entry.Name))
      {
        Debug.LogErrorFormat("An element with the same key already exists in the pool: {0}", entry.Name);
        return;
      }

      entry.ResetRuntimeCount();
      
      // The entry is registered under its configured Name before the prefab check. An entry
      // without a prefab therefore stays in the dictionary with an empty stack, and
      // GetObjectForType refuses it.
      _dict.Add(entry.Name, entry);

      entry.pool = new Stack<PoolableParticleSystem>(entry.RuntimeCount);

      var prefab = entry.Prefab;

      if (prefab == null)
      {
        Debug.LogErrorFormat("GameObjectPool.Initialize Prefab is null for: {0}", entry.Name);
        return;
      }
      
      // Name is replaced by the prefab's name, but the dictionary key stays the configured name,
      // and lookups use that key.
      entry.Name = prefab.name;
      string prefabName = prefab.name;

      for (var i = 0; i < entry.RuntimeCount; i++)
      {
        AddInstanceToEntry(prefabName, prefab, entry);
      }
    }

    private void AddInstanceToEntry(string prefabName, PoolableParticleSystem prefab, ParticleSystemEntry entry)
    {
      var go = Instantiate(prefab);
      // Overwrites the name Unity gives clones, so pooled copies carry the prefab's name.
      go.gameObject.name = prefabName;
      PoolObject(prefabName, go, entry);
    }
    
    private void PoolObject(string name, PoolableParticleSystem obj, ParticleSystemEntry poolEntry)
    {
      // Reparenting happens before the duplicate check, so an object returned twice is still moved
      // under the pool.
      obj.transform.parent = Transform;

      if (poolEntry.pool.Contains(obj))
      {
        return;
      }

      // Small entries grow. While RuntimeCount is under 9, returning an object when the stack
      // already holds RuntimeCount objects raises RuntimeCount by one. For example, at 3 with 3
      // stored, a return makes it 4 with 4 stored.
      if (poolEntry.RuntimeCount < 9
        && poolEntry.pool.Count >= poolEntry.RuntimeCount)
      {
        poolEntry.RuntimeCount++;
        poolEntry.pool.Push(obj);
        return;
      }

      // Larger surplus is capped. With RuntimeCount 10, a returned object that finds 41 stored is
      // destroyed, while one that finds 40 is kept. At most 4 × RuntimeCount + 1 copies are held.
      if (poolEntry.pool.Count > 4 * poolEntry.RuntimeCount)
      {
        Destroy(obj.gameObject);
        return;
      }

      poolEntry.pool.Push(obj);
    }
    
    public void PoolObject(string name, PoolableParticleSystem obj)
    {
      if (string.IsNullOrEmpty(name))
      {
        return;
      }

      // The name must be a registered key; GetEntry logs an unknown one and gives null.
      var pool = GetEntry(name);

      PoolObject(name, obj, pool);
    }
    
    private ParticleSystemEntry GetEntry(string name)
    {
      ParticleSystemEntry poolEntry = null;
      if (_dict.TryGetValue(name, out poolEntry) == false)
      {
        Debug.LogErrorFormat("ParticleSystemPool entry not found for key: {0}", name);
        return null;
      }

      return poolEntry;
    }
    
    public PoolableParticleSystem GetObjectForType(string name, bool onlyPooled = false)
    {
      if (!_initialized)
      {
        Debug.LogErrorFormat("GameObjectPool.GetObjectForType before objectPool initialization. Object: {0}", name);
        return null;
      }

      if (string.IsNullOrEmpty(name))
      {
        Debug.LogError("GetObjectForType name is null of empty");
        return null;
      }

      var poolEntry = GetEntry(name);

      if (poolEntry == null)
      {
        Debug.LogErrorFormat("GameObjectPool.GetObjectForType no pool entry found. Name: {0}", name);
        return null;
      }

      if (poolEntry.Prefab == null)
      {
        Debug.LogErrorFormat("GameObjectPool.GetObjectForType no Pool Entry found, but Prefab is null. Name: {0}", name);
        return null;
      }

      if (poolEntry.pool.Count > 0)
      {
        var pooled = poolEntry.pool.Pop();

        // Unity's null check also catches destroyed objects, so stale copies are skipped. If the
        // stack runs out, pooled stays null and the code falls through to instantiation.
        while (pooled == null || pooled.transform == null)
        {
          if (poolEntry.pool.Count > 0)
          {
            Debug.LogErrorFormat("GameObjectPool.GetObjectForType() for {0}, popped a null or destroyed element from the pool. Trying Next.", name);
            pooled = poolEntry.pool.Pop();
          }
          else
          {
            Debug.LogErrorFormat("GameObjectPool.GetObjectForType() for {0}, popped a null or destroyed element from the pool. ", name);
            break;
          }
        }

        if (pooled != null)
        {
          // Handed out detached from the pool and not activated; Play activates it.
          pooled.transform.parent = null;
          return pooled;
        }
      }

      if (onlyPooled == false)
      {
        // Fresh copies are not counted in the entry. Their Unity clone name, which already ends
        // with (Clone), gets a further suffix.
        var fromPrefab = Instantiate(poolEntry.Prefab);
        fromPrefab.name = fromPrefab.name + "_not_pooled";

        return fromPrefab;
      }

      // Only reached when onlyPooled is true and nothing usable was stored, giving null.
      return default(PoolableParticleSystem);
    }
  }
}
