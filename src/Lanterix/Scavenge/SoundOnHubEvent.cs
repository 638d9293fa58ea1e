/*
 * Abstract hub-event handler base with an AddChildrenSounds flag, true by default; its Start and
 * OnEvent overrides add nothing to the base behaviour.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public abstract class SoundOnHubEvent<T1, T2, T3> : OnEventHandler<T1, T2, T3> where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3>
    where T2 : IEventHubArgument<T3>
  {
    public bool AddChildrenSounds = true;

    protected override void Start()
    {
      base.Start();
    }

    protected override void OnEvent(T1 actor, T2 e)
    {
    }
  }
}
