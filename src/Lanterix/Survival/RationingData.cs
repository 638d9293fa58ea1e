/*
 * Holds the list of rations, each pairing a character index with a Remedium or ConsumableRemedium,
 * and answers lookups by character index and the item's static ItemId. Adding a ration ignores a
 * pair that already exists and rejects other item types. Removing one drops a matching entry, and
 * the planned-consumption query totals the consumption ratios of matching rations. Outside play
 * mode, inspector validation empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    
    [CreateAssetMenu (menuName = "60 Lanterix!/New Rationing Data")]
    public class RationingData : ScriptableObject
    {
        public List<Ration> Rations;

        public void Reset()
        {
            Rations.Clear();
        }

        /// <summary>
        /// Matches on both character index and ItemId, so two distinct item instances with the same
        /// ItemId count as the same ration. An empty list gives false.
        /// </summary>
        public bool IsItemRationedForCharacter( int characterIndex, string itemId )
        {
              for ( int i = 0; i < Rations.Count; i++ )
              {
                  if( Rations[i].CharacterIndex == characterIndex 
                      && Rations[i].RationedItem.BaseStaticData.ItemId == itemId )
                  {
                      return true;
                  }
              }
              
              return false;
        }
        
        /// <summary>
        /// Returns true as soon as any ration, for any character, holds this ItemId. An empty list
        /// gives false.
        /// </summary>
        public bool IsItemRationedForEveryone( string itemId )
        {
            for ( int i = 0; i < Rations.Count; i++ )
            {
                if( Rations[i].RationedItem.BaseStaticData.ItemId == itemId )
                {
                    return true;
                }
            }
              
            return false;
        }
        
        /// <summary>
        /// True when at least one ration holds an item with this ItemId.
        /// </summary>
        public bool IsItemRationedForAnyone( string itemId )
        {
            for ( int i = 0; i < Rations.Count; i++ )
            {
                if( Rations[i].RationedItem.BaseStaticData.ItemId == itemId )
                {
                    return true;
                }
            }
              
            return false;          
        }

        /// <summary>
        /// Does nothing if the pair is already rationed, so repeated calls add no duplicates. The
        /// type check runs before the list is touched, so a rejected item leaves Rations unchanged.
        /// </summary>
        public void RationItemForCharacter( int characterIndex, IItem item )
        {

            if( !IsItemRationedForCharacter( characterIndex, item.BaseStaticData.ItemId ) )
            {
                Ration newRation = new Ration();
                newRation.CharacterIndex = characterIndex;
                if (item is ConsumableRemedium || item is Remedium)
                {
                    newRation.RationedItem = item;
                }
                else
                {
                    throw new ArgumentException("Cannot ration an IItem that isn't a Remedium nor ConsumableRemedium");
                }
                Rations.Add(newRation);
            }
            
        }
                
        /// <summary>
        /// Scans the whole list and removes only the last matching entry. If nothing matches, the
        /// list stays as it is.
        /// </summary>
        public void UnrationItemFromCharacter( int characterIndex, string itemId )
        {
              int found = -1;
              for ( int i = 0; i < Rations.Count; i++)
              {
                  if ( Rations[i].CharacterIndex == characterIndex 
                       && itemId == Rations[i].RationedItem.BaseStaticData.ItemId )
                  {
                      found = i;
                  }
              }
              
              if ( found != -1 )
              {
                  Rations.RemoveAt( found );
              }
        }
        
        
        /// <summary>
        /// Every ration with this ItemId must hold a ConsumableRemedium, or the cast throws. For
        /// example, three characters rationed a consumable with ConsumeRatio 0.5 give 1.5.
        /// </summary>
        public float GetPlannedConsumptionForRationingOnly( string _consumableId )
        {
            float toSubstract = 0;
            for( int i = 0; i < Rations.Count; i++ )
            {
                var itemId = Rations[i].RationedItem.BaseStaticData.ItemId;
                if( itemId == _consumableId )
                {
                    toSubstract += ((ConsumableRemedium)Rations[i].RationedItem).StaticData.ConsumeRatio;
                }
            }

            return toSubstract;
        }

        public void ResetRationingData()
        {
            Rations.Clear();
        }

        /// <summary>
        /// In the editor, Unity calls OnValidate on load and on inspector edits. While not playing,
        /// this empties Rations.
        /// </summary>
        private void OnValidate()
        {
            if ( !Application.isPlaying )
            {
                Reset();
            }
        }
    }
    
    
    [Serializable]
    public class Ration
    {
        public int CharacterIndex;
        public IItem RationedItem;

        /// <summary>
        /// Two rations are equal when they refer to the same item object and the same character
        /// index. The item comparison is reference equality, because IItem is an interface and its
        /// == cannot be overloaded.
        /// </summary>
        public override bool Equals( object obj )
        {
            if( obj is Ration )
            {
                var input = (Ration) obj;
                return (input.RationedItem == this.RationedItem && input.CharacterIndex == this.CharacterIndex);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    } 
}
