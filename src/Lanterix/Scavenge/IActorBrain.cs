/*
 * Contract for an actor that exposes its Unity Transform and GameObject, a name, a position marker
 * transform and a Rewired Player.
 */
using Rewired;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    /// <summary>
    /// General brain actor.
    /// </summary>
    public interface IActorBrain
    {
        Transform Transform { get; }
        GameObject GameObject { get; }
        string Name { get; }
        Transform PositionMarker { get; }
        Player Player { get; }
    }
}
