/*
 * Shows the button icons of the characters in game in a row of UI images.
 */
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public class CrewList : MonoBehaviour
    {
        public CharacterList crew;

        public Image[] imageList;

        void Start()
        {
            RefreshCrewList();
        }

        [ContextMenu("refresh crew")]
        public void RefreshCrewList()
        {
            // With 4 images and 2 characters, slots 0 and 1 get icons and slots 2 and 3 are
            // hidden. Characters past the image count get no slot.
            for (int i = 0; i < imageList.Length; i++)
            {
                if (crew.CharactersInGame.Count <= i)
                {
                    imageList[i].gameObject.SetActive(false);
                }
                else
                {
                    imageList[i].gameObject.SetActive(true);
                    imageList[i].sprite = crew.CharactersInGame[i].StaticData.Icons.ButtonIcon;
                }
            }
        }
    }
}
