/*
 * Base for actions that can be stopped. InvokeStop runs the subclass's Stop at once, or after
 * NewDelayStop seconds when that is above zero, using a pooled WaitForSeconds that is returned
 * after the wait. The DelayStop float is copied into NewDelayStop on load and then set to NaN.
 */
using System.Collections;
using System.Collections.Generic;
using RG.Lanterix.Scavenge;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public abstract class StopableEventAction : EventAction
  {
    [HideInInspector, SerializeField]
    public float DelayStop = -1;
    public FloatOptionalRange NewDelayStop;

    public override void OnAfterDeserialize()
    {
      if (!float.IsNaN(DelayStop))
      {
        NewDelayStop = DelayStop;
      }

      DelayStop = float.NaN;

        base.OnAfterDeserialize();
    }

    public override void OnBeforeSerialize()
    {
      base.OnBeforeSerialize();
    }

    public void InvokeStop(EventActionArgs args = null)
    {
      if (NewDelayStop > 0)
      {
        // NewDelayStop is converted again here, so a range or curve delay can differ from the
        // value just compared.
        StartCoroutine(DelayedInvokeStop(args, NewDelayStop));
      }
      else
      {
        Stop(args);
      }
    }

    private IEnumerator DelayedInvokeStop(EventActionArgs args, float delay)
    {
      var w = WaitForSecondsPool.New(delay);
      yield return w;
      WaitForSecondsPool.Store(w, delay);

      Stop(args);
    }

    protected abstract void Stop(EventActionArgs args = null);
  }
}
