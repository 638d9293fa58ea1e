/*
 * Pairs one editor event with named character and item arguments, so that the pairing can be
 * stored in a save and run later with those arguments bound. Save turns each referenced object
 * into an ID inside a ScheduleEventWrapper. The wrapper constructor resolves those IDs back
 * through the SaveEvent lookup. RunEventWithScheduledParameters passes each named argument into
 * the event and then calls Run.
 */
using System.Collections.Generic;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;

namespace RG.Lanterix.Survival
{
    
    [System.Serializable]
    public class ScheduleEvent
    {
        /// <summary>
        /// This is null when loaded from a wrapper with an empty EventName. Save writes a null
        /// Event as an empty string, so a null event stays null across a save and load.
        /// </summary>
        public LanterixEvent Event;

        /// <summary>
        /// Each entry's Name is the key handed to Event.SetCharacterParameterByName at run time.
        /// List order is kept through save and load.
        /// </summary>
        public List<CharacterParameter> Characters = new List<CharacterParameter>();
        
        public List<ItemParameter> Items = new List<ItemParameter>();

        public ScheduleEvent(LanterixEvent e)
        {
            Event        = e;
            Characters = new List<CharacterParameter>();
            Items = new List<ItemParameter>();
        }

        /// <summary>
        /// Each ObjectID is resolved through saveEvent and then cast. The cast throws
        /// InvalidCastException if the resolved object is of another type. Entries are rebuilt in
        /// the wrapper's order.
        /// </summary>
        public ScheduleEvent(ScheduleEventWrapper eventWrapper, SaveEvent saveEvent)
        {
            if (!string.IsNullOrEmpty(eventWrapper.EventName))
            {
                Event = (LanterixEvent) saveEvent.GetReferenceObjectByID(eventWrapper.EventName);
            }
            
            Characters = new List<CharacterParameter>();
            for (int i = 0; i < eventWrapper.CharacterParameter.Count; i++)
            { 
                CharacterParameter param = new CharacterParameter
                {
                    Character = (Character)saveEvent.GetReferenceObjectByID(eventWrapper.CharacterParameter[i].ObjectID),
                    Name = eventWrapper.CharacterParameter[i].Name
                };
                
                Characters.Add(param);
            }
            
            Items = new List<ItemParameter>();
            for (int i = 0; i < eventWrapper.ItemParameter.Count; i++)
            { 
                ItemParameter param = new ItemParameter
                {
                    Item = (IItem)saveEvent.GetReferenceObjectByID(eventWrapper.ItemParameter[i].ObjectID),
                    Name = eventWrapper.ItemParameter[i].Name
                };
                
                Items.Add(param);
            }
        }

        /// <summary>
        /// Characters are stored by Character.ID and items by BaseStaticData.ItemId, the IDs the
        /// wrapper constructor looks up again. An entry whose Character or Item is null throws
        /// NullReferenceException here. A null list saves as an empty list, so loading always
        /// yields non-null lists.
        /// </summary>
        public ScheduleEventWrapper Save()
        {
            ScheduleEventWrapper eventWrapper = new ScheduleEventWrapper();
            eventWrapper.EventName = Event != null ? Event.ID: string.Empty;
            eventWrapper.CharacterParameter = new List<EventParameterWrapper>();
            if (Characters != null)
            {
                for (int i = 0; i < Characters.Count; i++)
                {
                    eventWrapper.CharacterParameter.Add(new EventParameterWrapper
                    {
                         Name = Characters[i].Name,
                         ObjectID = Characters[i].Character.ID
                    });
                }
            }
            
            eventWrapper.ItemParameter = new List<EventParameterWrapper>();
            if (Items != null)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    eventWrapper.ItemParameter.Add(new EventParameterWrapper
                    {
                        Name = Items[i].Name,
                        ObjectID = Items[i].Item.BaseStaticData.ItemId
                    });
                }
            }

            return eventWrapper;
        }


        /// <summary>
        /// The list is recreated if it is null, matching the null checks in Save and
        /// RunEventWithScheduledParameters.
        /// </summary>
        public void AddCharacterParameter(CharacterParameter characterParameter)
        {
            if (Characters == null)
            {
                Characters = new List<CharacterParameter>();
            }
            
            Characters.Add(characterParameter);
        }


        public void AddItemParameter(ItemParameter itemParameter)
        {
            if (Items == null)
            {
                Items = new List<ItemParameter>();
            }
            
            Items.Add(itemParameter);
        }


        /// <summary>
        /// Parameters are bound by name before Run, so every run rebinds the scheduled values. A
        /// null Event skips both the binding and the run.
        /// </summary>
        public void RunEventWithScheduledParameters()
        {
            if (Event == null)
            {
                return;
            }

            if (Characters != null)
            {
                for (int i = 0; i < Characters.Count; i++)
                {
                    Event.SetCharacterParameterByName(Characters[i].Name, 
                        Characters[i].Character);
                }
            }
            
            if (Items != null)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    Event.SetItemParameterByName(Items[i].Name, Items[i].Item);
                }
            }

            Event.Run();
        }
    }
}
