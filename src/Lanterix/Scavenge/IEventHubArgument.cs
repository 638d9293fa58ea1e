/*
 * Event argument that carries an event of type T, another actor and a float value.
 */
namespace RG.Lanterix.Scavenge
{
    public interface IEventHubArgument<T>
    {
        T Event { get; }
        IActorBrain OtherActor { get; }
        float Value { get; }
    }
}
