using RG.Lanterix.GoalEditor;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Executes a collection of actions when an type of EventHubArgument is invoked from the
  /// ScavengeManagerEvents event hub.
  /// </summary>
  public class ActionOnScavengeManagerEvent : ActionOnEvent<ScavengeManager, EventHubArgument<ScavengeManagerEvents>, ScavengeManagerEvents>
  {
    /// <summary>
    /// Runs every action on the list for any event that reaches this listener. Null entries are
    /// logged and skipped.
    /// </summary>
    protected override void OnEvent(ScavengeManager actor, EventHubArgument<ScavengeManagerEvents> eargs)
    {
      for (int i = 0; i < Actions.Count; ++i)
      {
        EventAction action = Actions[i];
        if (action == null)
        {
          UnityEngine.Debug.LogErrorFormat("Action is null in ActionOnActorEvent: {0}.", gameObject.name);
          continue;
        }

        var gameObj = actor != null ? actor.gameObject : null;
        // The actor is passed as Object, not Actor; Actor is always null here.
        action.Invoke(new EventActionArgs { Actor = null, Object = gameObj });
      }
    }
    protected override bool EventsEqual(ScavengeManagerEvents a, ScavengeManagerEvents b)
    {
      return a == b;
    }
  }
}
