/*
 * On Start, replaces any existing child instance with a random prefab from Range. The new instance
 * is parented under this object at the local origin, and Spawned is raised with the spawner and
 * the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Scavenge
{
  public class RandomPrefabSpawner : MonoBehaviour
  {
    public GameObject[] Range;
    public GameObject Instance;

    public bool InheritRotation;
    public bool Scale111;

    public GenericEvent<RandomPrefabSpawner, GameObject> Spawned =
      new GenericEvent<RandomPrefabSpawner, GameObject>();

    void Start()
    {
      StartCoroutine( Show());
    }

    public IEnumerator Show()
    {
      if (Instance != null)
      {
        Destroy(Instance.gameObject);
        Instance = null;
      }

      // Destroy takes effect at the end of the frame, so waiting one frame keeps the old instance
      // from coexisting with the new one.
      yield return null;
      
      if (Range.Length > 0)
      {
        var prefab = Range.RandomElement();
        // A null slot ends the run with no instance and no Spawned event.
        if (prefab == null)
        {
          yield break;
        }
        
        var rectTransform = GetComponent<RectTransform>();

        Instance = Instantiate(prefab);
        // SetParent keeps the world transform by default, hence the local position, rotation and
        // scale resets below.
        Instance.transform.SetParent(transform);

        if (rectTransform == null)
        {
          Instance.transform.localPosition = Vector3.zero;
          if (InheritRotation)
          {
            Instance.transform.rotation = transform.rotation;
          }

          if (Scale111)
          {
            Instance.transform.localScale = Vector3.one;
          }
        }
        else
        {
          Instance.transform.localPosition = Vector3.zero;

          // Under a RectTransform the prefab must also have one. Scale is always reset here,
          // whatever Scale111 says.
          var t = Instance.GetComponent<RectTransform>();
          t.anchoredPosition = Vector2.zero;

          if (InheritRotation)
          {
            t.rotation = rectTransform.rotation;
          }

          t.localScale = Vector3.one;
        }
        
        Spawned.Invoke(this, Instance);
      }
      else
      {
        Debug.LogErrorFormat("Prop: {0} has no sprites assigned.", gameObject.name);
      }
    }
  }
}
