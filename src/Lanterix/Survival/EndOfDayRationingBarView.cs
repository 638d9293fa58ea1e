/*
 * Shows one character's slot in the end-of-day rationing panel. The slot is shown only when the
 * character list has a character at this bar's index.
 */
using UnityEngine;
using UnityEngine.UI;
using RG.Core.Base;

namespace RG.Lanterix.Survival
{
    public class EndOfDayRationingBarView : RGMonoBehaviour
    {
        [SerializeField] private CharacterList _characterList;
        [SerializeField] private int _characterIndex;

        [SerializeField] private Image _characterIcon;
        [SerializeField] private GameObject _rations;

        public int CharacterIndex
        {
            get { return _characterIndex; }
        }

        protected override void CustomAwake()
        {
            RefreshRationingBar();
        }

        /// <summary>
        /// Runs on awake and again from EndOfDayView.OnShow. With three characters in game, indices
        /// 0–2 show an icon and rations, and index 3 hides both.
        /// </summary>
        public void RefreshRationingBar()
        {
            if (_characterList.CharactersInGame.Count > _characterIndex)
            {
                _rations.SetActive(true);
                _characterIcon.gameObject.SetActive(true);
                _characterIcon.sprite = _characterList.CharactersInGame[_characterIndex].StaticData.Icons.JournalIcon;
            }
            else
            {
                _rations.SetActive(false);
                _characterIcon.gameObject.SetActive(false);
            }
        }
    }
}
