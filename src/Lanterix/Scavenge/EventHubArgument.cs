/*
 * Event argument that carries the event value, plus an optional other actor and a float value.
 * Constructors that omit these leave OtherActor null and Value zero. The setters are protected, so
 * only derived classes can change them.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class EventHubArgument<T> : IEventHubArgument<T>
    {
        public EventHubArgument(T e)
        {
            Event = e;
        }

        public EventHubArgument(T e, IActorBrain otherActor)
        {
            Event = e;
            OtherActor = otherActor;
        }

        public EventHubArgument(T e, IActorBrain otherActor, float value)
        {
            Event = e;
            OtherActor = otherActor;
            Value = value;
        }

        public T Event { get; protected set; }
        public IActorBrain OtherActor { get; protected set; }
        public float Value { get; protected set; }
    }
}
