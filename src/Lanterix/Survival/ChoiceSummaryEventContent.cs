/*
 * Fills a row of images with the sprites of an event's choices. The picked choice is drawn fully
 * opaque and every other choice is dimmed.
 */
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0649

namespace RG.Lanterix.Survival
{
#pragma warning disable 0649
    public class ChoiceSummaryEventContent : EventContent
    {
        /// <summary>
        /// Slots are matched to the sprites passed to SetImages by index.
        /// </summary>
        [SerializeField, Tooltip("Reference to images that will be used to display the choice.")] private Image[] _choices;

        /// <summary>
        /// The loop runs over the serialized images, so choices must have at least as many entries
        /// as _choices. An index with no sprite hides its image.
        /// </summary>
        public void SetImages(Sprite[] choices, int choice)
        {
            for (int i = 0; i < _choices.Length; i++)
            {
                if (choices[i] == null)
                {
                    _choices[i].gameObject.SetActive(false);
                }
                else
                {
                    _choices[i].sprite = choices[i];

                    if (i == choice)
                    {
                        _choices[i].color = new Color(_choices[i].color.r, _choices[i].color.g, _choices[i].color.b, 1.0f);
                    }
                    else
                    {
                        // Non-chosen images get half of their current alpha, so an image at 1.0
                        // ends at 0.5.
                        _choices[i].color = new Color(_choices[i].color.r, _choices[i].color.g, _choices[i].color.b, _choices[i].color.a / 2);
                    }
                }
            }
        }
    }
}
