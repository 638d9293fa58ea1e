namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// Can provide an eventhub instance.
    /// </summary>
    public interface IHaveEventHub<T1, T2, T3> : IActorBrain where T2 : IEventHubArgument<T3>
    {
        /// <summary>
        /// T2 must be an argument type over T3, so the hub's argument and event types agree.
        /// </summary>
        EventHub<T1, T2, T3> EventHub { get; }
    }
}
