namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// The Rewired actions the player uses in the scavenge scene, by their action ids in
  /// RewiredConsts.Action.
  /// </summary>
  public static class RGSceneActionType
  {
    public const int Horizontal = RewiredConsts.Action.Horizontal;
    public const int Forward = RewiredConsts.Action.Vertical;
    public const int Collect = RewiredConsts.Action.PickUp;
  }
}
