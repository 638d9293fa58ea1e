using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <inheritdoc />
  /// <summary>
  /// Controller for spaceship's first left shelf.
  /// </summary>
  public class SpaceshipLeftShelfController : MonoBehaviour {
    /// <summary>
    /// One sprite per shelf index. SetShelf(id, true) activates it, which closes that shelf.
    /// Indices 0-3 are used, so the array needs at least four entries.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Closed shelves objects." )]
    private GameObject[] _statesSprites;

    // Use this for initialization
    private void Awake () {
      SetInitialStateOfShelves ();
    }

    /// <summary>
    /// Sets the initial state of shelves.
    /// </summary>
    private void SetInitialStateOfShelves () {
      // All four shelves start open. The consumable shelf and item controllers close them later.
      SetShelf ( 0, false );
      SetShelf ( 1, false );
      SetShelf ( 2, false );
      SetShelf ( 3, false );
    }

    /// <summary>
    /// Sets the shelf.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="closed">If set to <c>true</c> closed.</param>
    public void SetShelf ( int id, bool closed ) {
      // No bounds check is done. An id outside the array throws.
      _statesSprites[id].SetActive ( closed );
    }

  }

}
