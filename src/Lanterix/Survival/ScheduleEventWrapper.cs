/*
 * Serializable scheduled event: the event name plus its character and item parameter lists.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public struct ScheduleEventWrapper
    {
        public string EventName;
        public List<EventParameterWrapper> CharacterParameter;
        public List<EventParameterWrapper> ItemParameter;
    }
}
