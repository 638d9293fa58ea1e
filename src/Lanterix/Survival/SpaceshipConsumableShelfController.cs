using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <summary>
  /// Controller for spaceship's consumable shelf
  /// </summary>
  public class SpaceshipConsumableShelfController : MonoBehaviour {
    /// <summary>
    /// Shows the stock of one consumable as a set of sprites. Each whole unit enables one randomly
    /// chosen representation. A fractional remainder shows the open item, and counts above capacity
    /// show the overflow item.
    /// </summary>
    [Header ( "Data" )]
    /// <summary>
    /// Rationing data used by this controller.
    /// </summary>
    [SerializeField]
    [Tooltip ( "RationingData Scriptable Object reference." )]
    private RationingData _rationingData;
    /// <summary>
    /// End Of Day event used to refresh visible amount of consumables.
    /// </summary>
    [SerializeField]
    [Tooltip ( "EndOfDayListenerList Scriptable Object reference." )]
    private EndOfDayListenerList _endOfDayListenerList;
    /// <summary>
    /// Our consumable, amount of which will be represented.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Consumable Remedium that will be used to control this shelf." )]
    private ConsumableRemedium _consumable;

    [Header ( "References" )]
    /// <summary>
    /// Reference to left shelf controller.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Reference to left shelf controller." )]
    private SpaceshipLeftShelfController _leftShelfController;
    /// <summary>
    /// Reference to consumables representations.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Reference to representation of consumable objects." )]
    private List<GameObject> _consumablesRepresentations = new List<GameObject> ();
    /// <summary>
    /// Reference to representation of object that says we have more consumables that visible.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Reference to representation of object that says we have more consumables that visible." )]
    private GameObject _overflowConsumableRepresentation;
    /// <summary>
    /// Reference to representation of object that shows we have one open consumable.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Reference to representation of object that shows we have one open consumable." )]
    private GameObject _openConsumableRepresentation;
    /// <summary>
    /// Contains references to representation of currently enabled consumables.
    /// </summary>
    private List<GameObject> _enabledConsumables = new List<GameObject> ();
    /// <summary>
    /// Contains references to representation of currently disabled consumables.
    /// </summary>
    private List<GameObject> _disabledConsumables = new List<GameObject> ();

    /// <summary>
    /// How much soup is worth the overflow consumable.
    /// </summary>
    [SerializeField]
    [Tooltip ( "How much soup is worth the overflow consumable." )]
    private int _overflowConsumableWorth;

    /// <summary>
    /// Reference to rationing manager on scene.
    /// </summary>
    [SerializeField]
    [Tooltip ( "Reference to rationing manager on scene." )]
    private RationingManager _rationingManager;

    /// <summary>
    /// Current amount of visible consumables.
    /// </summary>
    private int _currentAmount;

    /// <summary>
    /// The shelf one index.
    /// </summary>
    const int SHELF_ONE_INDEX = 0;
    /// <summary>
    /// The shelf two index.
    /// </summary>
    const int SHELF_TWO_INDEX = 1;
    /// <summary>
    /// The shelf three index.
    /// </summary>
    const int SHELF_THREE_INDEX = 2;

    /// <summary>
    /// Registers under the "Visuals" group so the shelf redraws after each day ends. Disabling
    /// everything here makes Start build the view from zero.
    /// </summary>
    private void Awake () {
      _endOfDayListenerList.RegisterOnEndOfDay ( OnEndOfDay, "Visuals", 0, this );
      DisableAllRepresentations ();
    }

    private void Start () {
      RefreshConsumablesRepresentations ();
    }

    /// <summary>
    /// The group name must match the one used in Awake, or the callback stays registered after this
    /// object is gone.
    /// </summary>
    private void OnDestroy () {
      _endOfDayListenerList.UnregisterOnEndOfDay ( OnEndOfDay, "Visuals" );
    }

    private void OnEndOfDay () {
      RefreshConsumablesRepresentations ();
    }

    /// <summary>
    /// Disables all representations.
    /// </summary>
    public void DisableAllRepresentations () {
      // Set all representations as disabled by default.
      for ( int i = 0; i < _consumablesRepresentations.Count; i++ ) {
        _consumablesRepresentations[i].SetActive ( false );
        if ( !_disabledConsumables.Contains ( _consumablesRepresentations[i] ) ) {
          _disabledConsumables.Add ( _consumablesRepresentations[i] );
        }
      }
      // Empty list of enabled consumables.
      _enabledConsumables.Clear ();
      // Make sure we update shelves.
      _currentAmount = 0;
    }

    /// <summary>
    /// Refreshes the amount of consumables.
    /// </summary>
    public void RefreshConsumablesRepresentations () {
      // The cast truncates the amount toward zero, so 3.5 units show 3 whole items.
      var amount = (int) _consumable.RuntimeData.Amount;

      // The open item appears when the fractional part exceeds 0.001. For example, 3.5 - 3 = 0.5
      // shows it, while 3.0004 does not.
      RefreshOpenConsumableRepresentation ( System.Math.Abs ( _consumable.RuntimeData.Amount - amount ) > 0.001 );
      RefreshConsumablesRepresentations ( amount );
    }

    /// <summary>
    /// Determines if we have a partially eaten consumable.
    /// </summary>
    public void RefreshOpenConsumableRepresentation ( bool visible ) {
      if ( _openConsumableRepresentation != null ) {
        _openConsumableRepresentation.SetActive ( visible );
      }
    }

    /// <summary>
    /// Refreshes the consumables representations.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void RefreshConsumablesRepresentations ( int amount ) {
      // Disable all representations.
      if ( amount == 0 ) {
        // After this, _currentAmount is 0, so the equality check below returns early. Only the
        // overflow item is refreshed.
        DisableAllRepresentations ();
        SetOpenShelves ();
      }
      // If consumable amount is higher than our representations, enable overflow consumable representation.
      bool isOverflow = false;
      // With 9 representations and a worth of 5, an amount of 12 shows the overflow item plus 12 -
      // 5 = 7 regular items.
      if ( amount > _consumablesRepresentations.Count ) {
        isOverflow = true;
        amount -= _overflowConsumableWorth;
      }

      SetVisibilityOfOverflowConsumableRepresentation ( isOverflow );

      // Check if incoming value is proper (grater than zero) or we tried to change representations to same value.
      if ( amount < 0 || _currentAmount == amount )
        return;

      // Stores the value after the overflow subtraction, so the next call compares like with like.
      _currentAmount = amount;

      var consumablesEnabled = _enabledConsumables.Count;
      // Check if we need to disable representations.
      if ( amount < consumablesEnabled ) {
        // Only the difference is toggled, and the choice is random. Items already on the shelf
        // keep their places between refreshes.
        for ( int i = 0; i < ( consumablesEnabled - amount ); i++ ) {
          DisableRandomConsumable ();
        }
      }
      // Check if we need to enable representations.
      else if ( amount > _enabledConsumables.Count ) {
        // EnableRandomConsumable stops once no disabled items are left. If the amount exceeds the
        // list, the count stays capped at the number of representations.
        for ( int i = 0; i < ( amount - consumablesEnabled ); i++ ) {
          EnableRandomConsumable ();
        }
      }

      // Door state is recomputed after every change in which items are active.
      SetOpenShelves ();
    }


    /// <summary>
    /// Sets the visibility of overflow consumable.
    /// </summary>
    /// <param name="visible">If set to <c>true</c> visible.</param>
    private void SetVisibilityOfOverflowConsumableRepresentation ( bool visible ) {
      if ( _overflowConsumableRepresentation != null ) {
        _overflowConsumableRepresentation.SetActive ( visible );
      }
    }

    /// <summary>
    /// Enables the random consumable.
    /// </summary>
    private void EnableRandomConsumable () {
      // In case there is no more disabled consumables we escape.
      if ( _disabledConsumables.Count <= 0 )
        return;
      // Get random disabled consumable.
      var randomConsumable = Random.Range ( 0, _disabledConsumables.Count );
      // The item is moved between the two lists, so each representation is in exactly one of them.
      _disabledConsumables[randomConsumable].SetActive ( true );
      // Add selected element to the list of enabled consumables.
      if ( !_enabledConsumables.Contains ( _disabledConsumables[randomConsumable] ) ) {
        _enabledConsumables.Add ( _disabledConsumables[randomConsumable] );
      }
      // Remove active consumable from the list of disabled consumables.
      _disabledConsumables.RemoveAt ( randomConsumable );
    }

    /// <summary>
    /// Disables the random consumable.
    /// </summary>
    private void DisableRandomConsumable () {
      // In case there is no more enabled consumables we escape
      if ( _enabledConsumables.Count <= 0 )
        return;

      // Get random active consumable.
      var randomConsumable = Random.Range ( 0, _enabledConsumables.Count );
      // Add disabled consumable to the list od disabled consumables.
      if ( !_disabledConsumables.Contains ( _enabledConsumables[randomConsumable] ) ) {
        // The Contains check keeps the disabled list free of duplicates.
        _disabledConsumables.Add ( _enabledConsumables[randomConsumable] );
      }
      _enabledConsumables[randomConsumable].SetActive ( false );
      // Remove disabled consumable from the list of enabled consumables.
      _enabledConsumables.RemoveAt ( randomConsumable );
    }

    /// <summary>
    /// Sets shelves to open if there are no objects on them.
    /// </summary>
    private void SetOpenShelves () {
      if ( _leftShelfController == null )
        return;

      // Every door is first marked closed (true). A door is then opened only if its group holds an
      // active item.
      _leftShelfController.SetShelf ( SHELF_ONE_INDEX, true );
      _leftShelfController.SetShelf ( SHELF_TWO_INDEX, true );
      _leftShelfController.SetShelf ( SHELF_THREE_INDEX, true );

      for ( int i = 0; i < _consumablesRepresentations.Count; i++ ) {
        // Representations 0-2 control shelf index 2. Setting i to 2 skips the rest of the group,
        // because the loop increment moves on to 3.
        if ( i < 3 && _consumablesRepresentations[i].activeSelf ) {
          _leftShelfController.SetShelf ( SHELF_THREE_INDEX, false );
          i = 2;
        }

        // Representations 3-5 control shelf index 1. Setting i to 5 jumps to 6.
        if ( i > 2 && i < 6 && _consumablesRepresentations[i].activeSelf ) {
          _leftShelfController.SetShelf ( SHELF_TWO_INDEX, false );
          i = 5;
        }

        // Representations 6-8 control shelf index 0, the last group, so the method can return. Any
        // representation past 8 has no shelf.
        if ( i > 5 && i < 9 && _consumablesRepresentations[i].activeSelf ) {
          _leftShelfController.SetShelf ( SHELF_ONE_INDEX, false );
          return;
        }

      }

    }

  }

}
