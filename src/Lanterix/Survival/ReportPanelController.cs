using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Class responsible for displaying report panel. Call AddContent to add new content. 
    /// </summary>
    public class ReportPanelController : StarlogPanelController
    {
        [SerializeField][Tooltip("Transform that will be used as parent for all content generated from events.")]     private Transform _contentHolder;
        [SerializeField][Tooltip("Transform that will be used as parent for all content generated from events.")]     private GameObject _dayPrefab;
        [SerializeField][Tooltip("Prefab of object that will be set as parent of text icon contents.")]          private GameObject _textIconGroup;
        [SerializeField][Tooltip("Transform that will be used as parent for all content generated from events.")] private DayInfoController _dayInfoController;
        [SerializeField][Tooltip("Reference to Survival Data scriptable object.")]                                private SurvivalData _survivalData;
        [SerializeField] private TopTextContent _topTextContent; //The top text that's used in reference to  the day.

        private Transform _currentTextIconGroup;
        private readonly string TEXT_ICON_GROUP_TAG = "TextIconGroup";

        private List<EventContentList> _currentContent = new List<EventContentList>();

        /// <summary>
        /// Add new EventContent to todays report list. Use it to add ne information for player.
        /// </summary>
        /// <param name="content">Content to be added to report list.</param>
        public void AddContent(EventContent content)
        {
            // Content is always added to the page of the day currently on display, not necessarily
            // the current game day.
            int pageIndex = GetPageIndex(_dayInfoController.DayToDisplay);

            if (pageIndex == -1)
            {
                // A new page starts with a TopTextContent at index 0. A new one is instantiated
                // from _topTextContent when the incoming content is not already one.
                GameObject pageGameObject = Instantiate(_dayPrefab);
                pageGameObject.name = "Day " + _dayInfoController.DayToDisplay;
                pageGameObject.transform.SetParent(_contentHolder, false);
                EventContentList newPage = new EventContentList(_dayInfoController.DayToDisplay, pageGameObject.transform);

                if (content is TopTextContent)
                {
                    newPage.Add(content);
                }
                else
                {
                    TopTextContent goalNr = Instantiate(_topTextContent, pageGameObject.transform);
                    newPage.Add(goalNr);
                }

                //Add null object so we can cross reference the page data with the dom content in Hide/ShowPage method
                if (content is TextIconContent)
                {
                    // For icon content, slot 1 is null, so the page list lines up with the
                    // holder's children: top text, then the icon group object.
                    newPage.Add(null);
                }

                newPage.Add(content);

                _currentContent.Add(newPage);
                _currentTextIconGroup = null;
                SetContentParent(content, pageGameObject.transform, _currentContent.Count - 1);
            }
            else
            {
                // Each of these casts is null when the type does not match, and that null is what
                // selects the branch below.
                TextIconContent lastContent = (_currentContent[pageIndex].GetLastContent() as TextIconContent);
                TextIconContent textIconContent = (content as TextIconContent);
                TopTextContent topTextContent = (content as TopTextContent);
                TopTextContent topTextContentLastIndex = (_currentContent[pageIndex].GetLastContent() as TopTextContent);
               
                //When new topTextContent shows up put the value in the initial one and destroy the new - this way there's no double of topText gameObjects
                if (topTextContent != null)
                {
                    // A later top text is merged into the page's first entry and then destroyed,
                    // so each page keeps a single top text object.
                    TopTextContent topTextGoalMetItem = _currentContent[pageIndex].EventContents[0] as TopTextContent;
                    if (topTextGoalMetItem != null)
                        topTextGoalMetItem.AppendText(topTextContent.CurrentText);

                    Destroy(content.gameObject);
                    return;
                }

                if (lastContent != null && textIconContent != null)
                {
                    // When the entry is summed into the previous one, it is never parented or
                    // stored. The caller's object stays wherever it already was.
                    if (SumDisplayAmountOfTextIconContents(lastContent, textIconContent) == true)
                    {
                        return; //If summing content succeeded there is no need to add new content
                    }
                }

                //ReportPanel Layout: Sum and display of current day event that is result of OneTimeMoneyEvent with PasingCheck event
                if (textIconContent != null && topTextContentLastIndex != null
                    && _currentContent[pageIndex].EventContents.Count > 2)
                {
                    lastContent = (_currentContent[pageIndex].GetSecondContentFromEnd() as TextIconContent);

                    if (lastContent != null)
                        if (SumDisplayAmountOfTextIconContents(lastContent, textIconContent) == true)
                            return;
                }

                SetContentParent(content, _currentContent[pageIndex].Holder, pageIndex);

                if(content is TextContent)
                {
                    //Putting TextContent in between forces it to find last TextIconGroupTag
                    if (_currentContent[pageIndex].Holder.transform.childCount == 3)
                    {
                        //Find previously instaciated top day event TextContent gameObject
                        Transform topTextGroup = _currentContent[pageIndex].Holder.transform.GetChild(1);
                        if (topTextGroup.CompareTag(TEXT_ICON_GROUP_TAG))
                        {
                            //Set new content gameObject as the last child
                            topTextGroup.SetAsLastSibling();
                            //Set new content as the found top text content
                            _currentContent[pageIndex].Set(1, content);
                        }
                    }
                }

                // Content is appended to the list even after Set(1, ...) above, so the list can
                // hold the same content at slot 1 and at the end.
                _currentContent[pageIndex].Add(content);
            }
        }

        private bool SumDisplayAmountOfTextIconContents(TextIconContent lastContent, TextIconContent currentTextIconContent)
        {
            // Merges only when the Type matches and both refer to the same Item (or, if the new
            // one has no Item, the same Resource). For example, 20 plus 15 of the same item shows
            // as 35.
            if (lastContent.Type != currentTextIconContent.Type)
                return false;

            bool tookPlace = false;

            if (currentTextIconContent.Item != null)
            {
                if (lastContent.Item == currentTextIconContent.Item)
                {
                    float newAmount = (lastContent.Amount + currentTextIconContent.Amount);
                    lastContent.SetTextAndIcon(lastContent.Type, newAmount, lastContent.Item);
                    tookPlace = true;
                }
            }
            else if (currentTextIconContent.Resource != null)
            {
                if (lastContent.Resource == currentTextIconContent.Resource)
                {
                    float newAmount = (lastContent.Amount + currentTextIconContent.Amount);
                    lastContent.SetTextAndIcon(lastContent.Type, newAmount, lastContent.Resource);
                    tookPlace = true;
                }
            }

            return tookPlace;
        }

        private void SetContentParent(EventContent content, Transform parent, int dayIndex)
        {
            if (content is TextIconContent)
            {
                // Consecutive icon contents share one group. The group is reused until a non-icon
                // entry clears _currentTextIconGroup.
                if (_currentTextIconGroup == null)
                {
                    _currentTextIconGroup = Instantiate(_textIconGroup, parent).transform;
                }
                content.SetParent(_currentTextIconGroup);
            }
            else if(content is TopTextContent)
            {
                if (_currentContent[dayIndex].GetLastContent() is TextIconContent)
                {
                    content.SetParent(parent);
                }
                else
                {
                    if(_currentTextIconGroup)
                    {
                        // Dropping the reference, without destroying the object, makes the next
                        // icon content start a fresh group below this entry.
                        _currentTextIconGroup = null;
                    }
                    content.SetParent(parent);
                }
            }
            else
            {
                if (_currentTextIconGroup)
                {
                    _currentTextIconGroup = null;
                }
                content.SetParent(parent);
            }
        }

        /// <summary>
        /// Invoke in LateUpdate on day inder change. Tells content panel which page to hide and which page to show.
        /// </summary>
        /// <param name="dayToDisplay">Day of page that should be displayed.</param>
        /// <param name="dayToHide">Day of page that should be hidden.</param>
        public void DisplayPage(int dayToDisplay, int dayToHide)
        {
            int pageIndexToDisplay = GetPageIndex(dayToDisplay);
            int pageIndexToHide = GetPageIndex(dayToHide);

            if (pageIndexToHide >= 0)
            {
                HidePage(pageIndexToHide);
            }

            if (pageIndexToDisplay < 0)
            {
                // No page exists yet for the day, so creating one is left to the event manager.
                LanterixEventManager.CreateStarlogPage(dayToDisplay);
            }
            else
            {
                ShowPage(pageIndexToDisplay);
            }
        }

        /// <summary>
        /// Finds index of given day.
        /// </summary>
        /// <param name="day">Day of state index.</param>
        /// <returns>If -1 is returned then page does not exist.</returns>
        private int GetPageIndex(int day)
        {
            for (int c = 0; c < _currentContent.Count; c++)
            {
                if (_currentContent[c].Day == day)
                {
                    return c;
                }
            }

            return -1;
        }

        private void HidePage(int pageIndex)
        {
            _currentContent[pageIndex].Holder.gameObject.SetActive(false);
        }

        private void ShowPage(int pageIndex)
        {
            _currentContent[pageIndex].Holder.gameObject.SetActive(true);
        }

        /// <summary>
        /// Clear all page contents. Use with cautions!
        /// </summary>
        public void ClearContents()
        {
            for (int c = 0; c < _currentContent.Count; c++)
            {
                // Destroys the page holders and everything parented under them. The list is then
                // emptied, so GetPageIndex returns -1 for every day.
                Destroy(_currentContent[c].Holder.gameObject);
            }

            _currentContent.Clear();
            _currentTextIconGroup = null;
        }

        public void SetDataAfterLoad()
        {
            _dayInfoController.UpdateDayCounter();
            _dayInfoController.SetDayTextToCurrentDay();
        }
    }
}
