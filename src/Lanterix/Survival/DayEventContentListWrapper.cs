/*
 * Serializable day record: the player's choice as an int and the list of that day's event content.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public struct DayEventContentListWrapper
    {
        public int PlayerChoice;
        public List<EventContentData.EventContentDataWrapper> DayList;
    }
}
