/*
 * PlaySoundAction subclass that adds no members, so it plays sounds the same way.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class SoundAction : PlaySoundAction
  {
  }
}
