/*
 * Shows or hides the right shelf's door object. SetState applies a requested state directly, while
 * UpdateState derives the state from the contained items and opens the shelf when at least one of
 * them is visible.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <summary>
  /// Spaceship's right shelf controller.
  /// </summary>
  [ExecuteInEditMode]
  public class SpaceshipRightShelfController : MonoBehaviour {
    [SerializeField]
    private SpaceshipRightShelfStates _currentState;
    [SerializeField]
    private SpaceshipRightShelfStates _startingState;
    [SerializeField]
    private GameObject _door;
    [SerializeField]
    private SpaceshipItemController[] _containedItems;

    /// <summary>
    /// Sets the state of our shelf.
    /// </summary>
    /// <param name="state">State.</param>
    public void SetState ( SpaceshipRightShelfStates state ) {
      switch ( state ) {
        case SpaceshipRightShelfStates.CLOSED: {
            _door.SetActive ( true );
            break;
          }
        case SpaceshipRightShelfStates.OPENED: {
            _door.SetActive ( false );
            break;
          }
        default:
          throw new ArgumentOutOfRangeException ( "state", state, null );
      }
      // The state is stored only after the switch, so an unhandled value throws without changing
      // _currentState.
      this._currentState = state;
    }

    /// <summary>
    /// Updates the state of the shelf.
    /// </summary>
    public void UpdateState () {
      // Starts as CLOSED and switches to OPENED on any visible item. For example, three items with
      // only the second visible give OPENED, and an empty array stays CLOSED.
      var state = SpaceshipRightShelfStates.CLOSED;
      for ( int i = 0; i < _containedItems.Length; i++ ) {
        if ( _containedItems[i].CurrentState == SpaceshipItemState.VISIBLE )
          state = SpaceshipRightShelfStates.OPENED;
      }
      switch ( state ) {
        case SpaceshipRightShelfStates.CLOSED: {
            _door.SetActive ( true );
            break;
          }
        case SpaceshipRightShelfStates.OPENED: {
            _door.SetActive ( false );
            break;
          }
        default:
          throw new ArgumentOutOfRangeException ( "state", state, null );
      }
      this._currentState = state;
    }
  }

}
