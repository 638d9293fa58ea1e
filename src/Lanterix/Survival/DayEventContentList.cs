/*
 * Holds the event contents recorded for one day together with the player's choice. It converts to
 * and from DayEventContentListWrapper for saving. Save wraps each entry in list order, and the
 * wrapper constructor rebuilds each entry in the same order, giving every entry the SaveEvent.
 */
using System;
using System.Collections.Generic;
using RG.Core.SaveSystem;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class DayEventContentList
    {
        /// <summary>
        /// Stays 0 until SetPlayerChoice is called or the value is loaded from a wrapper.
        /// </summary>
        [SerializeField] private int _playerChoice;
        [SerializeField] private List<EventContentData> _dayEventContentList = new List<EventContentData>();

        public List<EventContentData> EventContentList
        {
            get { return _dayEventContentList; }
        }

        public int PlayerChoice
        {
            get { return _playerChoice; }
        }

        public DayEventContentList() { }

        /// <summary>
        /// Replaces the list with a new one, so nothing from field initialisation survives a load.
        /// </summary>
        public DayEventContentList(DayEventContentListWrapper wrapper, SaveEvent saveEvent)
        {
            _playerChoice = wrapper.PlayerChoice;
            _dayEventContentList = new List<EventContentData>();

            for (int i = 0; i < wrapper.DayList.Count; i++)
            {
                _dayEventContentList.Add(new EventContentData(wrapper.DayList[i], saveEvent));
            }
        }

        public void Add(EventContentData eventContentData)
        {
            _dayEventContentList.Add(eventContentData);
        }

        public void SetPlayerChoice(int choice)
        {
            _playerChoice = choice;
        }

        /// <summary>
        /// The returned wrapper holds new lists, but each entry is produced by
        /// EventContentData.Save.
        /// </summary>
        public DayEventContentListWrapper Save()
        {
            DayEventContentListWrapper wrapper = new DayEventContentListWrapper()
            {
                PlayerChoice = _playerChoice,
                DayList = new List<EventContentData.EventContentDataWrapper>()
            };

            for (int i = 0; i < _dayEventContentList.Count; i++)
            {
                wrapper.DayList.Add(_dayEventContentList[i].Save());
            }

            return wrapper;
        }

    }
}
