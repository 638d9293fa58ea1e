/*
 * Re-evaluates the right shelf's door whenever this item's visibility changes, after the base
 * state update.
 */
namespace RG.Lanterix.Survival {
  public class SpaceshipRightShelfItemController : SpaceshipItemController {
    [UnityEngine.SerializeField]
    private SpaceshipRightShelfController _rightShelfController;

    /// <inheritdoc />
    public override void SetState ( SpaceshipItemState state ) {
      base.SetState ( state );
      _rightShelfController.UpdateState ();
    }
  }
}
