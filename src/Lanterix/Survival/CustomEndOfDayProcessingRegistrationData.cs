/*
 * A designer-made asset that binds one ReportEvent to one layer of an EndOfDayListenerList, so the
 * event runs silently during end-of-day processing. An owner such as EndOfDayManager checks
 * IsValid, then calls RegisterInEndOfDayListenerList, and later calls
 * UnregisterFromEndOfDayListenerList with the same list. The chosen ProcessingSlot picks the layer
 * constant. Priority sets the position inside that layer. The callback that gets registered is
 * EndOfDayCustomProcessing, which runs the event.
 */
using UnityEngine;
using RG.Lanterix.EventEditor;
using RG.Core.Base;
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    [CreateAssetMenu(menuName = "60 Lanterix!/EOD System Registration Data",fileName = "RegistrationData")]
    public class CustomEndOfDayProcessingRegistrationData : RGScriptableObject
    {
        /// <summary>
        /// Each value maps to exactly one layer constant in the switches below. Enum order is not
        /// run order: the list runs Update, SystemEvents, Goals, PrepareSystem and then Reset, so
        /// GoalLayer runs before PrepareSystemLayer.
        /// </summary>
        public enum EndOfDayProcessingSlot
        {
            Update,
            SystemEvents,
            Reset,
            PrepareSystemLayer,
            GoalLayer
        }

        [Tooltip(
            "This allows the designers to run chosen ReportEvents (without displaying text, obviously) during different moments of the end of day processing.\nEvents marked as Update will be run after most report events but before system events. Thats when rationing happened in Lanterix.\nEvents marked as System are happening when SystemEvents are run.\nEvents marked as Reset are run last in the processing, as cleanup. During that time the rationing decisions of the player from the previous day are reset in Lanterix.\n\nCAUTION! The end of day processing order is complex and fragile, use with care and test thoroughly.")]
        public EndOfDayProcessingSlot ProcessingSlot;
        /// <summary>
        /// Sorts ascending within the chosen layer. The list refuses a second registration with an
        /// equal order on the same layer, so two assets in the same slot, or an asset and a code
        /// system, need distinct priorities.
        /// </summary>
        public int Priority;
        public ReportEvent EventToRun;

        /// <summary>
        /// EndOfDayManager skips assets that fail this check both when registering and when
        /// unregistering, which keeps the two calls symmetric. Negative priorities or a missing
        /// event mean the asset is never registered.
        /// </summary>
        public bool IsValid()
        {
            return (Priority >= 0 && EventToRun != null);
        }
        public void RegisterInEndOfDayListenerList(EndOfDayListenerList list)
        {
            // The asset passes itself as the system, so the listener's SystemName is this asset's
            // ToString.
            switch (ProcessingSlot)
            {
                case EndOfDayProcessingSlot.Update:
                    list.RegisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.UPDATE_LAYER, Priority,
                        this);
                    break;
                case EndOfDayProcessingSlot.SystemEvents:
                    list.RegisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.SYSTEM_EVENTS_LAYER,
                        Priority, this);
                    break;
                case EndOfDayProcessingSlot.Reset:
                    list.RegisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.RESET_LAYER, Priority, this);
                    break;
                case EndOfDayProcessingSlot.PrepareSystemLayer:
                    list.RegisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.PREPARE_SYSTEM_LAYER,
                        Priority, this);
                    break;
                case EndOfDayProcessingSlot.GoalLayer:
                    list.RegisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.GOAL_SYSTEM_LAYER, Priority,
                        this);
                    break;
                // Reached only when the serialized slot holds an integer outside the enum. Nothing
                // is registered in that case and an error is logged.
                default:
                    Debug.LogError("Illegal ProcessingSlot set in CustomEndOfDayProcessingRegistrationData " + name);
                    break;
            }
        }
        /// <summary>
        /// The slot must not change between register and unregister. Otherwise removal targets a
        /// different layer and the old entry stays registered. Removal matches on the delegate,
        /// which is this method on this instance, so other assets in the same layer are untouched.
        /// </summary>
        public void UnregisterFromEndOfDayListenerList(EndOfDayListenerList list)
        {
            switch (ProcessingSlot)
            {
                case EndOfDayProcessingSlot.Update:
                    list.UnregisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.UPDATE_LAYER);
                    break;
                case EndOfDayProcessingSlot.SystemEvents:
                    list.UnregisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.SYSTEM_EVENTS_LAYER);
                    break;
                case EndOfDayProcessingSlot.Reset:
                    list.UnregisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.RESET_LAYER);
                    break;
                case EndOfDayProcessingSlot.PrepareSystemLayer:
                    list.UnregisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.PREPARE_SYSTEM_LAYER);
                    break;
                case EndOfDayProcessingSlot.GoalLayer:
                    list.UnregisterOnEndOfDay(EndOfDayCustomProcessing, EndOfDayListenerList.GOAL_SYSTEM_LAYER);
                    break;
                default:
                    Debug.LogError("Illegal ProcessingSlot set in CustomEndOfDayProcessingRegistrationData " + name);
                    break;
            }
        }

        /// <summary>
        /// EventToRun is checked again here because it can be cleared after registration, and a
        /// registered callback would otherwise throw.
        /// </summary>
        public void EndOfDayCustomProcessing()
        {
            if (EventToRun != null)
            {
                EventToRun.Run();
            }
        }
    }
}
