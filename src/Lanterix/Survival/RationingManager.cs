/*
 * Coordinates rationing between RationingData, the character list and the end-of-day listeners.
 * Player actions go through CharacterRationed, which toggles a ration, books or releases the item
 * (planned consumption for a consumable, a lock for a remedium) and notifies the rationing
 * listeners. At end of day, four handlers registered under three lists clear rationing data, run
 * persist-status events, apply rations and daily need changes, and report status changes with
 * their enter or exit events. A single instance is reached through Instance, which searches the
 * scene on first use if CustomAwake has not set it.
 */
using System.Collections.Generic;
using RG.Core.Base;
using RG.Lanterix.Common;
using UnityEngine;
using RG.Lanterix.EventEditor;

namespace RG.Lanterix.Survival
{
    public class RationingManager : RGMonoBehaviour
    {
        
        /// <summary>
        /// Set by the first instance to wake, or by a scene search when Instance is read before
        /// that.
        /// </summary>
        private static RationingManager _instance;
        public static RationingManager Instance
        {
            get
            {
                if( _instance == null )
                {
                    FindInstanceInScene();
                }
                return _instance;
            }
        }
        [SerializeField] private CharacterList _characterList;
        [SerializeField] private RationingData _rationingData;
        [SerializeField] private RationingListenerList _rationingListenerList;
        [SerializeField]
        private EndOfDayListenerList _endOfDayListenerList;
        /// <summary>
        /// Priorities passed with each end-of-day registration. The two registrations on the Update
        /// list differ only by these values: 15 for persist events and 5 for rations and needs.
        /// </summary>
        private const int PERSIST_EVENTS_LISTENER_LIST_PRIORITY = 15;
        private const int CHARACTER_NEEDS_LISTENER_LIST_PRIORITY = 5;
        private const int CHARACTER_STATUS_UPDATE_LISTENER_LIST_PRIORITY = 10;
        private const int RESET_LISTENER_LIST_PRIORITY = 5;

        public RationingData RationingData
        {
            get { return _rationingData; }
        }

        /// <summary>
        /// If the scene has no RationingManager, the error is logged and Instance stays null, so
        /// callers must handle a null result.
        /// </summary>
        private static void FindInstanceInScene()
        {
            _instance = FindObjectOfType<RationingManager>();
            
            if (_instance == null)
            {
                Debug.LogError("No RationingManager in scene!");
            }
        }

        /// <summary>
        /// A later instance never replaces one already set.
        /// </summary>
        protected override void CustomAwake()
        {
            if( _instance == null )
            {
                _instance = this;
            }
        }

        /// <summary>
        /// Clears the shared RationingData asset so rations left in it from earlier use do not
        /// carry into this scene.
        /// </summary>
        protected override void CustomStart()
        {
            _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDayReset , "Reset", RESET_LISTENER_LIST_PRIORITY, this);
            _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDayEvents , "Update", PERSIST_EVENTS_LISTENER_LIST_PRIORITY, this);
            _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDaySystems , "Update", CHARACTER_NEEDS_LISTENER_LIST_PRIORITY, this);
            _endOfDayListenerList.RegisterOnEndOfDay(CheckCharactersStatuses,  "SystemEvents", CHARACTER_STATUS_UPDATE_LISTENER_LIST_PRIORITY, this);
            
            _rationingData.Reset();
        }

        /// <summary>
        /// Unregisters with the same method and list name used in CustomStart, so the listener list
        /// stops calling into a destroyed manager.
        /// </summary>
        private void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDayReset, "Reset");
            _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDayEvents , "Update");
            _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDaySystems , "Update");
            _endOfDayListenerList.UnregisterOnEndOfDay(CheckCharactersStatuses,  "SystemEvents");
        }

        public void OnEndOfDayReset()
        {
            _rationingData.ResetRationingData();
        }
        
        public void OnEndOfDayEvents()
        {
            RunOnPersistStatusEvents();
        }
        
        /// <summary>
        /// Rations are applied before the daily need changes within the same handler.
        /// </summary>
        public void OnEndOfDaySystems()
        {
            ConsumeRations();
            UpdateCharacterNeedsWithDailyChanges();
        }
        
        /// <summary>
        /// Runs CheckStatus for each character by position in CharactersInGame.
        /// </summary>
        public void CheckCharactersStatuses()
        {
            for ( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                Character character = _characterList.CharactersInGame[i];
                CheckStatus( character );
            }
        }
        
        /// <summary>
        /// Reports lost statuses before gained ones. Each gets a stats entry, and when the
        /// character's static data has a behaviour with the matching exit or enter event, that
        /// event runs with the character set as StatusCharacter. Gaining status_soulmate also adds
        /// 1 to the SoulmatesFounded global count.
        /// </summary>
        public void CheckStatus( Character character )
        {
            List<CharacterStatus> statusesLost = character.RuntimeData.GetStatusesLost();
            for ( int j = 0; j < statusesLost.Count; j++ )
            {
                var statsEntry = new CharacterStatusChangeStatsEntry();
                statsEntry.IsCaptain = character.RuntimeData.IsCaptain;
                statsEntry.ChangedStatusId = statusesLost[j].Id;
                statsEntry.CharacterId = character.ID;
                statsEntry.StatusGained = false;
                StatsManager.Instance.AddCharacterStatusChangeStatsEntry(statsEntry);
 
                CharacterStatusBehaviour behaviour = character.StaticData.GetBehaviourForStatus(statusesLost[j]);
                if ( behaviour != null && behaviour.OnStatusExitEvent != null )
                {
                    behaviour.OnStatusExitEvent.SetCharacterParameterByName( "StatusCharacter", character );
                    behaviour.OnStatusExitEvent.Run();
                }
            }
            
            List<CharacterStatus> statusesGained = character.RuntimeData.GetStatusesGained();
            for ( int j = 0; j < statusesGained.Count; j++ )
            {
                if (statusesGained[j].Id == "status_soulmate")
                {
                    StatsManager.Instance.AddGlobalData("SoulmatesFounded", 1);
                }
                
                var statsEntry = new CharacterStatusChangeStatsEntry();
                statsEntry.IsCaptain = character.RuntimeData.IsCaptain;
                statsEntry.ChangedStatusId = statusesGained[j].Id;
                statsEntry.CharacterId = character.ID;
                statsEntry.StatusGained = true;
                StatsManager.Instance.AddCharacterStatusChangeStatsEntry(statsEntry);
 
                CharacterStatusBehaviour behaviour = character.StaticData.GetBehaviourForStatus(statusesGained[j]);
                if ( behaviour != null && behaviour.OnStatusEnterEvent != null )
                {
                    behaviour.OnStatusEnterEvent.SetCharacterParameterByName( "StatusCharacter", character );
                    behaviour.OnStatusEnterEvent.Run();
                }
            }

            // Runs after both loops, so the lost and gained lists are read before the current
            // statuses are stored as previous.
            character.MarkCurrentStatusesAsPrevious();
        }

        /// <summary>
        /// An event runs only when four conditions hold: the status is in both the previous and
        /// current lists, HasStatus confirms it, and the behaviour has a persist event. A status
        /// missing from either list does not qualify.
        /// </summary>
        public void RunOnPersistStatusEvents()
        {
            for ( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                Character character = _characterList.CharactersInGame[i];
                for ( int j = 0; j < character.StaticData.StatusBehaviours.Length; j++ )
                {
                    CharacterStatusBehaviour behaviour = character.StaticData.StatusBehaviours[j];
                    if ( character.RuntimeData.PreviousStatuses.Contains( behaviour.Status ) && 
                         character.RuntimeData.CurrentStatuses.Contains( behaviour.Status ) &&
                         character.RuntimeData.HasStatus( behaviour.Status.Id ) &&
                         behaviour.OnStatusPersistEvent != null )
                    {
                        behaviour.OnStatusPersistEvent.SetCharacterParameterByName( "StatusCharacter", character );
                        behaviour.OnStatusPersistEvent.Run();
                    }
                }    
            }
        }
        
        public void UpdateCharacterNeedsWithDailyChanges()
        {
            for ( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                Character character = _characterList.CharactersInGame[i];
                character.RuntimeData.UpdateNeedsWithDailyChanges();
            }
        }
        
        /// <summary>
        /// Empty hook that subclasses can override. ConsumeRations calls it after applying every
        /// ration and before the list is cleared, so an override still sees all of them.
        /// </summary>
        protected virtual void ConsumeRation( RationingData rationingData ) {}
        /// <summary>
        /// Applies each ration to the character at its CharacterIndex in CharactersInGame, logging
        /// a rationing stats entry first. ConsumableRemedium is tested before Remedium, so an item
        /// matching both takes the consumable branch. Any other item type gets only the stats
        /// entry.
        /// </summary>
        private void ConsumeRations()
        {
            for( int i = 0; i < _rationingData.Rations.Count; i++)
            {
                Ration ration = _rationingData.Rations[i];
                Character character = _characterList.CharactersInGame[ration.CharacterIndex];
                
                var statsEntry = new RationingStatsEntry();
                statsEntry.ItemId = ration.RationedItem.BaseStaticData.ItemId;
                statsEntry.CharacterId = character.ID;
                StatsManager.Instance.AddRationingStatsEntry(statsEntry);
                
                if (ration.RationedItem is ConsumableRemedium)
                {
                    ConsumableRemedium ration_consumable = (ConsumableRemedium) ration.RationedItem;
                    List<Influence> influences = ration_consumable.GetInfluencesForCurrentLevel().Influences;
                    StatsManager.Instance.AddGlobalData("EatenSoupRations", 1);
                    
                    for (int j = 0; j < influences.Count; j++)
                    {
                        character.RuntimeData.ChangeNeedValue(influences[j].Need.Id, influences[j].Value);
                    }
                    
                    for (int j = 0; j < ration_consumable.StaticData.AddStatuses.Count; j++)
                    {
                        character.RuntimeData.AddStatus(ration_consumable.StaticData.AddStatuses[j]);
                    }

                    for (int j = 0; j < ration_consumable.StaticData.RemoveStatuses.Count; j++)
                    {
                        character.RuntimeData.RemoveStatus(ration_consumable.StaticData.RemoveStatuses[j]);
                    }

                    // Called once per ration, so a consumable rationed to three characters runs
                    // this three times.
                    ration_consumable.SetAmountBasedOnPlannedConsumption();

                }
                else if ( ration.RationedItem is Remedium )
                {
                    Remedium ration_remedium = (Remedium) ration.RationedItem;
                    List<Influence> influences = ration_remedium.GetInfluencesForCurrentLevel().Influences;
                    
                    if( ration_remedium.ID == "item_medkit" )
                    {
                        StatsManager.Instance.AddGlobalData("UsedMedkit", 1);
                    }
                    else if( ration_remedium.ID == "item_sock" )
                    {
                        StatsManager.Instance.AddGlobalData("UsedSockPuppets", 1);
                    }
                    
                    for( int j = 0; j < influences.Count; j++ )
                    {
                        character.RuntimeData.ChangeNeedValue( influences[j].Need.Id, influences[j].Value );
                    }
                    
                    for( int j = 0; j < ration_remedium.StaticData.AddStatuses.Count; j++ )
                    {
                        character.RuntimeData.AddStatus( ration_remedium.StaticData.AddStatuses[j] );
                    }

                    for( int j = 0; j < ration_remedium.StaticData.RemoveStatuses.Count; j++ )
                    {
                        character.RuntimeData.RemoveStatus( ration_remedium.StaticData.RemoveStatuses[j] );
                    }
                    
                    // Use comes before Unlock, which releases the lock that CharacterRationed set
                    // when the ration was made.
                    ration_remedium.Use();
                    ration_remedium.Unlock();
                }
                    
            }
            ConsumeRation( _rationingData );
            
            // Rations last one day, so the list is emptied after they are applied.
            _rationingData.Rations.Clear();
        }

        /// <summary>
        /// Skips characters who cannot take the item. Returns false at the first eligible character
        /// without this ration, and true when there are no characters at all.
        /// </summary>
        public bool AreAllEligibleCharactersRationed( IItem item )
        {
            for( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                if( !_rationingData.IsItemRationedForCharacter( i, item.BaseStaticData.ItemId) && CanItemBeRationedToCharacter( item, i ) )
                {
                    return false;
                }
            }
            return true;
        }

        public int GetEligibleCharacterCountForRation( IItem item )
        {
            int toReturn = 0;
            for( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                if ( CanItemBeRationedToCharacter( item, i ) )
                {
                    toReturn += 1;
                }
            }

            return toReturn;
        }
        
        /// <summary>
        /// Counts characters who are both eligible and already hold a ration of this ItemId.
        /// IsThereEnoughRations subtracts this from the eligible count.
        /// </summary>
        public int GetEligibleCharacterRationedCount( IItem item )
        {
            int toReturn = 0;
            for( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                if ( CanItemBeRationedToCharacter( item, i ) 
                     && _rationingData.IsItemRationedForCharacter( i, item.BaseStaticData.ItemId ) )
                {
                    toReturn += 1;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Availability is rechecked for each character because every grant adds to planned
        /// consumption. Example: Amount 2, PlannedConsumption 0, ConsumeRatio 1 and three eligible
        /// characters. The first two are rationed, raising planned consumption to 2, and the third
        /// fails the check. Each grant notifies listeners, and one more notification follows the
        /// loop.
        /// </summary>
        public void RationAllCharacters( IItem item )
        {
            for( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                if( CanItemBeRationedToCharacter( item, i ) 
                    && !_rationingData.IsItemRationedForCharacter( i, item.BaseStaticData.ItemId ) 
                    && IsItemAvailableForRationing( item) )
                {
                    CharacterRationed( i, item );
                }
            }

            _rationingListenerList.RationingChanged();
        }

        /// <summary>
        /// Goes through CharacterRationed, which toggles, so every current ration of this item is
        /// removed and its planned consumption or lock is released. Eligibility is not checked
        /// here.
        /// </summary>
        public void UnrationAllCharacters( IItem item )
        {
            for( int i = 0; i < _characterList.GetCharacterCount(); i++ )
            {
                if( _rationingData.IsItemRationedForCharacter( i, item.BaseStaticData.ItemId ) )
                {
                    CharacterRationed( i, item );
                }
            }
            
            _rationingListenerList.RationingChanged();
        }

        /// <summary>
        /// characterIndex is a position in CharactersInGame. The item is blocked if the character
        /// has a status preventing rationing or lists the item among its disallowed remedies.
        /// </summary>
        public bool CanItemBeRationedToCharacter( IItem item, int characterIndex )
        {
            return !_characterList.CharactersInGame[characterIndex].RuntimeData.HasStatusPreventingRationing()
                   && !_characterList.CharactersInGame[characterIndex].RuntimeData.GetDisallowedRemedies()
                       .Contains( item );
        }

        public bool IsStatusNeededToRationItemToCharacter( IItem item, int characterIndex )
        {
            return _characterList.CharactersInGame[characterIndex].RuntimeData.GetStatusesRequiredByRemedy()
                .Contains( item );
        }

        /// <summary>
        /// Checks whether the amount left after planned consumption covers one ratio for every
        /// eligible character not yet rationed. Example: Amount 5, PlannedConsumption 2,
        /// ConsumeRatio 1, four eligible and one already rationed leaves 3 against 3 needed, so
        /// true. Items that are not ConsumableRemedium always give false.
        /// </summary>
        public bool IsThereEnoughRations( IItem item )
        {
            if ( item is ConsumableRemedium)
            {
                ConsumableRemedium consumable = (ConsumableRemedium) item;
                
                float remainedAmount = consumable.RuntimeData.Amount - consumable.RuntimeData.PlannedConsumption;
                int numberOfCharacters =
                    GetEligibleCharacterCountForRation( item ) - GetEligibleCharacterRationedCount( item );
                    
                return remainedAmount >= ( consumable.StaticData.ConsumeRatio * numberOfCharacters );
            }
            return false;
        }

        /// <summary>
        /// A consumable needs at least one ConsumeRatio left after planned consumption. A Remedium
        /// must be available and lockable. Any other type gives false.
        /// </summary>
        public bool IsItemAvailableForRationing( IItem item )
        {
            if ( item is ConsumableRemedium)
            {
                ConsumableRemedium consumable = (ConsumableRemedium) item;
                
                float remainedAmount = consumable.RuntimeData.Amount - consumable.RuntimeData.PlannedConsumption;
                
                return remainedAmount >= ( consumable.StaticData.ConsumeRatio );
            }
            else if ( item is Remedium )
            {
                return item.BaseRuntimeData.IsAvailable && item.IsLockable();
            }

            return false;
        }
        
        /// <summary>
        /// Toggles the ration for this character. Removing it gives back one ConsumeRatio of
        /// planned consumption or unlocks a remedium, and adding it books one ConsumeRatio or locks
        /// the remedium. RationItemForCharacter throws for other item types before any booking
        /// happens. Listeners are notified in every case that does not throw.
        /// </summary>
        public void CharacterRationed( int characterIndex, IItem item )
        {
            if ( _rationingData.IsItemRationedForCharacter( characterIndex, item.BaseStaticData.ItemId ) )
            {
                _rationingData.UnrationItemFromCharacter( characterIndex, item.BaseStaticData.ItemId );
                
                if ( item is ConsumableRemedium)
                {
                    ConsumableRemedium consumable = (ConsumableRemedium) item;
                    consumable.RuntimeData.PlannedConsumption -= consumable.StaticData.ConsumeRatio;
                }
                else if ( item is Remedium )
                {
                    item.Unlock();
                }
            }
            else
            {
                _rationingData.RationItemForCharacter( characterIndex, item );
                
                if ( item is ConsumableRemedium)
                {
                    ConsumableRemedium consumable = (ConsumableRemedium) item;
                    consumable.RuntimeData.PlannedConsumption += consumable.StaticData.ConsumeRatio;
                }
                else if ( item is Remedium )
                {
                    item.Lock();
                }
            }

            _rationingListenerList.RationingChanged();
        }
        
        /// <summary>
        /// Finds the character's position with IndexOf. A null character or remedium returns false
        /// without a lookup.
        /// </summary>
        public bool IsRemediumRationedToCharacter(Character character, Remedium remedium)
        {
            if (character != null && remedium != null)
                return RationingData.IsItemRationedForCharacter(_characterList.CharactersInGame.IndexOf(character), remedium.BaseStaticData.ItemId);
            return false;
        }
    } 
}
