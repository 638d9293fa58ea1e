/*
 * Holds the expedition ship system as an asset. It exposes the static and runtime data through the
 * ShipSystem overrides and makes the runtime part persistent. Serialize flattens the runtime state
 * into an ExpeditionWrapper, swapping object references for their IDs, and writes it as JSON.
 * Deserialize reads that JSON back and resolves each ID to an object through the same SaveEvent
 * the asset registers with in OnEnable. The level overrides work on ExpeditionSystemLevel in the
 * runtime data and compare it against the static MaxLevel and UpgradeCosts.
 */
using System.Collections.Generic;
using I2.Loc;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <inheritdoc />
  /// <summary>
  /// System that handles expedition. Implements ISaveable to make expeditions persistent.
  /// </summary>
  [CreateAssetMenu (menuName = "60 Lanterix!/Expedition/Expedition Data")]
  public class ExpeditionData : ShipSystem, ISaveable {
    /// <summary>
    /// Save event that this asset registers with as a listener, and that turns saved IDs back into
    /// objects during Deserialize.
    /// </summary>
    [SerializeField]
    private SaveEvent _saveEvent;
    public const string SYSTEM_ID = "system_expedition";
    [SerializeField]
    private ExpeditionStaticData _staticData;
    [SerializeField]
    private ExpeditionRuntimeData _runtimeData;

    public string Serialize () {

      var expedition = new ExpeditionWrapper {
        IsActive = _runtimeData.IsActive,
        IsPlanned = _runtimeData.IsPlanned,
        IsOngoing = _runtimeData.IsOngoing,
        IsRepaired = _runtimeData.IsRepaired,
        IsFocusedByDesign = _runtimeData.IsFocusedByDesign,
        ElapsedExpeditionTime = _runtimeData.ElapsedExpeditionTime,
        Level = _runtimeData.ExpeditionSystemLevel,
        ShouldReactivate = _runtimeData.ShouldReactivate,
        BlockedPanelTitleTerm = _runtimeData.BlockedPanelTitleTerm,
        BlockedPanelDescriptionTerm = _runtimeData.BlockedPanelDescriptionTerm
      };

      // A null planet deck is saved as an empty string. Deserialize skips empty IDs, so loading
      // then keeps whatever deck reference is already in memory.
      expedition.CurrentPlanetDeck = _runtimeData.CurrentPlanetDeck != null ? _runtimeData.CurrentPlanetDeck.ID : string.Empty;

      // Destination and character are stored by ID, or as empty strings when unset. Items become a
      // list of item IDs in list order, and Deserialize adds them back in the same order.
      var planned = new ExpeditionDataWrapper {
        Destination = _runtimeData.PlannedExpeditionData.ChosenDestination != null ? _runtimeData.PlannedExpeditionData.ChosenDestination.ID : string.Empty,
        Character = _runtimeData.PlannedExpeditionData.ExpeditionCharacter != null ? _runtimeData.PlannedExpeditionData.ExpeditionCharacter.ID : string.Empty,
        Items = new List<string> ()
      };
      for ( int i = 0; i < _runtimeData.PlannedExpeditionData.ExpeditionItems.Count; i++ ) {
        planned.Items.Add ( _runtimeData.PlannedExpeditionData.ExpeditionItems[i].BaseStaticData.ItemId );
      }

      expedition.PlannedExpedition = planned;

      // Same flattening as for the planned expedition, applied to the ongoing one.
      var ongoing = new ExpeditionDataWrapper {
        Destination = _runtimeData.OngoingExpeditionData.ChosenDestination != null ? _runtimeData.OngoingExpeditionData.ChosenDestination.ID : string.Empty,
        Character = _runtimeData.OngoingExpeditionData.ExpeditionCharacter != null ? _runtimeData.OngoingExpeditionData.ExpeditionCharacter.ID : string.Empty,
        Items = new List<string> ()
      };
      for ( int i = 0; i < _runtimeData.OngoingExpeditionData.ExpeditionItems.Count; i++ ) {
        ongoing.Items.Add ( _runtimeData.OngoingExpeditionData.ExpeditionItems[i].BaseStaticData.ItemId );
      }

      expedition.OngoingExpedition = ongoing;

      return JsonUtility.ToJson ( expedition );
    }

    public void Deserialize ( string jsonData ) {
      // Any field missing from the JSON keeps JsonUtility's default value for the wrapper type.
      ExpeditionWrapper loadedData = JsonUtility.FromJson<ExpeditionWrapper> ( jsonData );

      _runtimeData.IsActive = loadedData.IsActive;
      _runtimeData.IsPlanned = loadedData.IsPlanned;
      _runtimeData.IsOngoing = loadedData.IsOngoing;
      _runtimeData.IsRepaired = loadedData.IsRepaired;
      _runtimeData.IsFocusedByDesign = loadedData.IsFocusedByDesign;
      _runtimeData.ElapsedExpeditionTime = loadedData.ElapsedExpeditionTime;
      _runtimeData.ExpeditionSystemLevel = loadedData.Level;
      _runtimeData.ShouldReactivate = loadedData.ShouldReactivate;
      // Only non-empty IDs are resolved. The cast throws InvalidCastException if the looked-up
      // object is of another type, and a null lookup result stays null.
      if ( !string.IsNullOrEmpty ( loadedData.CurrentPlanetDeck ) ) {
        _runtimeData.CurrentPlanetDeck = (PlanetDeck)_saveEvent.GetReferenceObjectByID ( loadedData.CurrentPlanetDeck );
      }
      _runtimeData.BlockedPanelTitleTerm = loadedData.BlockedPanelTitleTerm;
      _runtimeData.BlockedPanelDescriptionTerm = loadedData.BlockedPanelDescriptionTerm;

      var plannedExpedition = loadedData.PlannedExpedition;

      if ( !string.IsNullOrEmpty ( plannedExpedition.Destination ) ) {
        _runtimeData.PlannedExpeditionData.ChosenDestination = (ExpeditionDestination)_saveEvent.GetReferenceObjectByID ( plannedExpedition.Destination );
      }

      if ( !string.IsNullOrEmpty ( plannedExpedition.Character ) ) {
        _runtimeData.PlannedExpeditionData.ExpeditionCharacter = (Character)_saveEvent.GetReferenceObjectByID ( plannedExpedition.Character );
      }

      // The item lists are cleared before they are refilled, unlike the single references above,
      // so loaded items replace the current ones rather than adding to them.
      _runtimeData.PlannedExpeditionData.ExpeditionItems.Clear ();
      for ( int i = 0; i < plannedExpedition.Items.Count; i++ ) {
        _runtimeData.PlannedExpeditionData.ExpeditionItems.Add ( (IItem)_saveEvent.GetReferenceObjectByID ( plannedExpedition.Items[i] ) );
      }

      var ongoingData = loadedData.OngoingExpedition;

      if ( !string.IsNullOrEmpty ( ongoingData.Destination ) ) {
        _runtimeData.OngoingExpeditionData.ChosenDestination = (ExpeditionDestination)_saveEvent.GetReferenceObjectByID ( ongoingData.Destination );
      }

      if ( !string.IsNullOrEmpty ( ongoingData.Character ) ) {
        _runtimeData.OngoingExpeditionData.ExpeditionCharacter = (Character)_saveEvent.GetReferenceObjectByID ( ongoingData.Character );
      }

      _runtimeData.OngoingExpeditionData.ExpeditionItems.Clear ();

      for ( int i = 0; i < ongoingData.Items.Count; i++ ) {
        _runtimeData.OngoingExpeditionData.ExpeditionItems.Add ( (IItem)_saveEvent.GetReferenceObjectByID ( ongoingData.Items[i] ) );
      }
    }

    /// <summary>
    /// Called from OnEnable so that the SaveEvent holds this asset as a listener; Unregister
    /// removes it again.
    /// </summary>
    public void Register () {
      _saveEvent.RegisterListener ( this );
    }

    public void Unregister () {
      _saveEvent.UnregisterListener ( this );
    }

    /// <summary>
    /// ISaveable identity, taken from the Guid member; the Id override below returns this same
    /// value.
    /// </summary>
    public string ID {
      get {
        return Guid;
      }
    }

    /// <summary>
    /// Replaces the whole runtime object with a new default instance instead of clearing its
    /// fields, so anything still holding the old RuntimeData reference keeps the old values.
    /// </summary>
    public void ResetData () {
      _runtimeData = new ExpeditionRuntimeData ();
    }

    /// <summary>
    /// Gets the static data.
    /// </summary>
    /// <value>The static data.</value>
    public ExpeditionStaticData StaticData {
      get {
        return _staticData;
      }
    }
    /// <summary>
    /// Gets the runtime data.
    /// </summary>
    /// <value>The runtime data.</value>
    public ExpeditionRuntimeData RuntimeData {
      get {
        return _runtimeData;
      }
    }

    private void OnEnable () {
      Register ();
    }

    public override Sprite Icon {
      get {
        // Looks up a sprite in ContentManager by the static icon's name and falls back to the
        // serialized icon when the lookup returns null. _staticData.Icon must be assigned, because
        // its name is read first.
        Sprite iconSprite = Common.ContentManager.GetSprite ( _staticData.Icon.name );
        if ( iconSprite != null )
          return iconSprite;

        return _staticData.Icon;
      }

    }

    /// <summary>
    /// Sets the ongoing expedition run-time data as a clone of the completed planned data.
    /// </summary>
    public void SetOngoingExpeditionRuntimeData () {
      _runtimeData.OngoingExpeditionData = _runtimeData.PlannedExpeditionData.Clone ();
    }

    public override int SystemLevel {
      get {
        return _runtimeData.ExpeditionSystemLevel;
      }
      set {
        _runtimeData.ExpeditionSystemLevel = value;
      }
    }

    public override bool IsUpgradable {
      get {
        // For example, with MaxLevel 3, level 2 is upgradable and level 3 is not.
        return _runtimeData.ExpeditionSystemLevel < _staticData.MaxLevel;
      }
    }

    public override SystemEvent UpgradeEvent {
      get {
        return _staticData.UpgradeEvent;
      }
    }

    public override string Id {
      get {
        return ID;
      }
    }

    public override CraftingOperation GetUpgradeCostForCurrentLevel () {
      // Level 1 reads UpgradeCosts[0] and level 2 reads [1], so the level must be at least 1 and
      // no greater than the number of cost entries.
      return _staticData.UpgradeCosts[_runtimeData.ExpeditionSystemLevel - 1];
    }

    /// <summary>
    /// Upgrade and Downgrade change the level by one with no clamping; IsUpgradable is the check
    /// against MaxLevel.
    /// </summary>
    public override void Upgrade () {
      _runtimeData.ExpeditionSystemLevel++;
    }

    public override void Downgrade () {
      _runtimeData.ExpeditionSystemLevel--;
    }

    public override int MaxLevel () {
      return _staticData.MaxLevel;
    }

    public override bool IsFocusedByDesign {
      get {
        return _runtimeData.IsFocusedByDesign;
      }
    }

    public override bool AvailableInCraftingDuringExpedition {
      get {
        return _staticData.AvailableForCraftingDuringExpedition;
      }
    }

    /// <summary>
    /// Availability is the runtime IsActive flag, which Serialize saves.
    /// </summary>
    public override bool IsAvailable {
      get {
        return _runtimeData.IsActive;
      }
      set {
        _runtimeData.IsActive = value;
      }
    }

    public override void SetDisabledReason ( LocalizedString title, LocalizedString reason ) {
      // An empty term in either argument falls back to the matching default term from the static
      // data; a non-empty one is stored as given.
      if ( string.IsNullOrEmpty ( title.mTerm ) ) {
        _runtimeData.BlockedPanelTitleTerm = _staticData.BlockedPanelDefaultTitleTerm;
      } else {
        _runtimeData.BlockedPanelTitleTerm = title;
      }

      if ( string.IsNullOrEmpty ( reason.mTerm ) ) {
        _runtimeData.BlockedPanelDescriptionTerm = _staticData.BlockedPanelDefaultDescriptionTerm;
      } else {
        _runtimeData.BlockedPanelDescriptionTerm = reason;
      }
    }

    public override LocalizedString Name {
      get {
        return _staticData.Name;
      }
    }
  }

}
