/*
 * Shows or hides an item's sprite object according to a state, and records that state so that
 * shelf controllers can read CurrentState. Subclasses extend SetState to update their shelf.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <inheritdoc />
  /// <summary>
  /// Spaceship item.
  /// </summary>
  [ExecuteInEditMode]
  public class SpaceshipItemController : MonoBehaviour {
    [SerializeField]
    private SpaceshipItemState _currentState;
    [SerializeField]
    protected SpriteRenderer SpriteRenderer;

    protected bool PopupEnabled;

    public SpaceshipItemState CurrentState {
      get {
        return _currentState;
      }
    }

    private void Start () {

    }

    /// <summary>
    /// Sets the state.
    /// </summary>
    /// <param name="state">State.</param>
    public virtual void SetState ( SpaceshipItemState state ) {
      _currentState = state;
      // _currentState is assigned before this switch, so a value other than VISIBLE or HIDDEN is
      // still stored even though it then throws.
      switch ( state ) {
        case SpaceshipItemState.VISIBLE: {
            SpriteRenderer.gameObject.SetActive ( true );
            break;
          }
        case SpaceshipItemState.HIDDEN: {
            SpriteRenderer.gameObject.SetActive ( false );
            break;
          }
        default:
          throw new ArgumentOutOfRangeException ( "state", state, null );
      }
    }

    private void OnMouseOver () {
    }

    private void OnMouseExit () {
    }
  }

}
