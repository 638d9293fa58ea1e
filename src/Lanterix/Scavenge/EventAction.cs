using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Base for the actions that event handlers and other actions run. Invoke waits out Delay, when
  /// it gives one, and then calls Act.
  /// </summary>
  public abstract class EventAction : MonoBehaviour, ISerializationCallbackReceiver
  {
    public FloatOptionalRange Delay = new FloatOptionalRange();

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Delay is read once, so a range rolls or a curve steps once for each call.
    /// </summary>
    public void Invoke(EventActionArgs args = null)
    {
      float delay = Delay;

      if (delay > 0)
      {
        StartCoroutine(DelayedInvoke(args, delay));
      }
      else
      {
        Act(args);
      }
    }

    /// <summary>
    /// Waits through a pooled WaitForSeconds and returns it to the pool before acting.
    /// </summary>
    private IEnumerator DelayedInvoke(EventActionArgs args, float delay)
    {
      var w = WaitForSecondsPool.New(delay);
      yield return w;
      WaitForSecondsPool.Store(w, delay);

      Act(args);
    }

    protected abstract void Act(EventActionArgs args = null);

    /// <summary>
    /// Subclasses move legacy serialized values into their current fields here.
    /// </summary>
    public virtual void OnAfterDeserialize()
    {
    }

    public virtual void OnBeforeSerialize()
    {
    }
  }
}
