namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Raises the events of the ScavengeManager again on its own hub, with the manager as sender.
  /// Handlers that listen to all managers find it through GlobalEventHubResolver.
  /// </summary>
  public class GlobalScavengeManagerEventsHub : ScavengeManager
  {
    private static GlobalScavengeManagerEventsHub _i;

    /// <summary>
    /// The hub of the loaded scene; a manager that wakes before it finds it here.
    /// </summary>
    public static GlobalScavengeManagerEventsHub I
    {
      get
      {
        if (_i == null)
        {
          _i = FindObjectOfType<GlobalScavengeManagerEventsHub>();
        }
        return _i;
      }
    }

    /// <summary>
    /// Replaces the manager's Awake: the hub neither loads a round nor subscribes to itself.
    /// </summary>
    protected override void Awake()
    {
      _i = this;
      var resolver = GlobalEventHubResolver.I != null ? GlobalEventHubResolver.I : FindObjectOfType<GlobalEventHubResolver>();
      if (resolver != null)
      {
        resolver.RegisterEventHub<ScavengeManager>(this);
      }
    }

    public void Subscribe(ScavengeManager manager)
    {
      manager.EventHub.Add(_eventsHub.Invoke);
    }
  }
}
