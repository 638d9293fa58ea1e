namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Raises the events of every ActorBrain again on its own hub, with the actor as sender.
  /// Handlers that listen to all actors find it through GlobalEventHubResolver.
  /// </summary>
  public class GlobalActorEventsHub : ActorBrain
  {
    private static GlobalActorEventsHub _i;

    /// <summary>
    /// The hub of the loaded scene; an actor that wakes before it finds it here.
    /// </summary>
    public static GlobalActorEventsHub I
    {
      get
      {
        if (_i == null)
        {
          _i = FindObjectOfType<GlobalActorEventsHub>();
        }
        return _i;
      }
    }

    protected override void Awake()
    {
      _i = this;
      var resolver = GlobalEventHubResolver.I != null ? GlobalEventHubResolver.I : FindObjectOfType<GlobalEventHubResolver>();
      if (resolver != null)
      {
        resolver.RegisterEventHub<ActorBrain>(this);
      }
    }

    /// <summary>
    /// The hub does not subscribe to itself as an actor does, which would raise each event forever.
    /// </summary>
    protected override void Start()
    {
    }

    public void Subscribe(ActorBrain actor)
    {
      actor.EventHub.Add(ActorEventsHub.Invoke);
    }
  }
}
