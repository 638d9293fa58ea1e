/*
 * Event action that, on each fire, restarts a coroutine that invokes Actions at intervals for a
 * duration, both read from FloatOptionalRange fields; Stop ends it early. The serialized Interval
 * and Duration floats are copied into NewInterval and NewDuration on load and then set to NaN, so
 * a later load keeps the newer values.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;
using System.Collections;

namespace RG.Lanterix.Scavenge
{
  public class RepeatAction : StopableEventAction
  {
    [Tooltip("Less than zero means every frame.")]
    [HideInInspector, SerializeField]
    public float Interval = -1;
    public FloatOptionalRange NewInterval;

    [HideInInspector, SerializeField]
    public float Duration = -1;
    public FloatOptionalRange NewDuration;

    public List<EventAction> Actions;

    private Coroutine _act;


    public override void OnAfterDeserialize()
    {
      if (!float.IsNaN(Interval))
      {
        NewInterval = Interval;
      }

      Interval = float.NaN;

      if (!float.IsNaN(Duration))
      {
        NewDuration = Duration;
      }

      Duration = float.NaN;

      base.OnAfterDeserialize();
    }

    public override void OnBeforeSerialize()
    {
      base.OnBeforeSerialize();
    }

    protected override void Act(EventActionArgs args = null)
    {
      if (_act != null)
      {
        StopCoroutine(_act);
      }

      _act = StartCoroutine(Repeat(NewDuration, NewInterval, args));
    }

    /// <summary>
    /// A duration of zero or less runs until stopped. duraton is converted at every loop check, so
    /// a range or curve duration is re-read each frame.
    /// </summary>
    IEnumerator Repeat(FloatOptionalRange duraton, FloatOptionalRange interval, EventActionArgs args = null)
    {
      float t = 0, it = 0;


      if (duraton <= 0)
      {
        duraton = float.MaxValue;
      }

      float intervalValue = interval;

      if (intervalValue <= 0)
      {
        intervalValue = 0;
      }

      // Seeding it with the interval makes the first firing happen on the first frame. An interval
      // of zero or less fires every frame; otherwise it fires at most once per frame and carries
      // leftover time, so interval 0.5 with 0.2-second frames fires at 0 and 0.6.
      it = intervalValue;

      while (duraton > t)
      {
        if (it >= intervalValue)
        {
          it -= intervalValue;

          _invokeActions(args);

          intervalValue = interval;
          if (intervalValue <= 0)
          {
            intervalValue = 0;
          }
        }

        var dt = Time.deltaTime;
        yield return null;
        it += dt;
        t += dt;
      }
    }

    private void _invokeActions(EventActionArgs args = null)
    {
      for (int i = 0; i < Actions.Count; i++)
      {
        var action = Actions[i];
        // Skipping itself prevents this RepeatAction from triggering its own invocation loop.
        if (action == this)
        {
          Debug.LogErrorFormat("RepeatAction set to repeat itself. Circular reference.");
          continue;
        }

        action.Invoke(args);
      }
    }

    protected override void Stop(EventActionArgs args = null)
    {
      if (_act != null)
      {
        StopCoroutine(_act);
      }
    }
  }
}
