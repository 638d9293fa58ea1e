/*
 * Applies a Poster to two labels and an image, then activates its own object. Each label is filled
 * and localized only when its string and term are set, and cleared otherwise, so a poster without
 * texts leaves no earlier text behind.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace RG.Lanterix.Loading
{
    public class PosterController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _topText;

        [SerializeField]
        private TextMeshProUGUI _bottomText;

        [SerializeField]
        private Image _posterImage;

        private const string NO_POSTER_SPRITE_ERROR = "There is no poster sprite to set! The posterImage attribute is null.";

        public void SetPoster(Poster poster)
        {
            if ((string)poster.TopText != null && !string.IsNullOrEmpty(poster.TopText.mTerm))
            {
                _topText.text = poster.TopText.ToString();
                // Requires a Localize component on the label's object to refresh the text.
                _topText.gameObject.GetComponent<Localize>().OnLocalize();
            }
            else
            {
                _topText.text = string.Empty;
            }

            if ((string)poster.BottomText != null && !string.IsNullOrEmpty(poster.BottomText.mTerm))
            {
                _bottomText.text = poster.BottomText.ToString();
                _bottomText.gameObject.GetComponent<Localize>().OnLocalize();
            }
            else
            {
                _bottomText.text = string.Empty;
            }

            if (poster.PosterImage == null)
            {
                // A missing sprite is logged but still assigned, so the image ends up with no
                // sprite.
                Debug.LogError(NO_POSTER_SPRITE_ERROR);
            }

            _posterImage.sprite = poster.PosterImage;
            gameObject.SetActive(true);
        }

    }
}
