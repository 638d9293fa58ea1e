using System;
using System.Collections.Generic;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// One group of rescue pod entrance events and the actions they run.
  /// </summary>
  [Serializable]
  public class ActionsMultipleOnRescuePodEntranceEvents
  {
    public List<RescurePodEntranceEvents> Events;
    public List<EventAction> Actions;
  }
}
