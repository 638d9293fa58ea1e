/*
 * Mirrors an item's visibility onto slot 3 of the left shelf. A visible item hides that slot's
 * closed-shelf sprite, and a hidden item shows it.
 */
using System;

namespace RG.Lanterix.Survival {
  public class SpaceshipLeftShelfItemController : SpaceshipItemController {
    [UnityEngine.SerializeField]
    private SpaceshipLeftShelfController _spaceshipLeftShelfController;

    /// <inheritdoc />
    public override void SetState ( SpaceshipItemState state ) {
      // The base call runs first, so an unhandled state throws there before the shelf is touched.
      base.SetState ( state );
      switch ( state ) {
        case SpaceshipItemState.VISIBLE: {
            _spaceshipLeftShelfController.SetShelf ( 3, false );
            break;
          }
        case SpaceshipItemState.HIDDEN: {
            _spaceshipLeftShelfController.SetShelf ( 3, true );
            break;
          }
        default:
          throw new ArgumentOutOfRangeException ( nameof ( state ), state, null );
      }
    }
  }
}
