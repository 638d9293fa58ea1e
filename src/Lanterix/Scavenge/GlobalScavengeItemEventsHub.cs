namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Raises the events of every ScavengeItem again on its own hub, with the item as sender.
  /// Handlers that listen to all items find it through GlobalEventHubResolver.
  /// </summary>
  public class GlobalScavengeItemEventsHub : ScavengeItem
  {
    private static GlobalScavengeItemEventsHub _i;

    /// <summary>
    /// The hub of the loaded scene; an item that wakes before it finds it here.
    /// </summary>
    public static GlobalScavengeItemEventsHub I
    {
      get
      {
        if (_i == null)
        {
          _i = FindObjectOfType<GlobalScavengeItemEventsHub>();
        }
        return _i;
      }
    }

    /// <summary>
    /// Replaces the item's Awake, so the hub does not subscribe to itself.
    /// </summary>
    protected override void Awake()
    {
      _i = this;
      var resolver = GlobalEventHubResolver.I != null ? GlobalEventHubResolver.I : FindObjectOfType<GlobalEventHubResolver>();
      if (resolver != null)
      {
        resolver.RegisterEventHub<ScavengeItem>(this);
      }
    }

    public void Subscribe(ScavengeItem item)
    {
      item.EventHub.Add(_eventsHub.Invoke);
    }
  }
}
