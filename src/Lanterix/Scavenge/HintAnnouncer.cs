/*
 * Shows one tutorial hint at a time: text, an optional small image and an optional on-screen
 * image. The text is hidden after the hint's duration.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
public class HintAnnouncer : MonoBehaviour {

    public TextMeshProUGUI _hintText;
    public Image _hintImage;
    public Image _hintImageOnScreen;

    private Coroutine _timeoutCoroutine;

    public void Announce(ScavengeTutorialHint hint)
    {
        // Stopping the old timeout lets a new hint get its full duration instead of being hidden
        // by the previous timer.
        if(_timeoutCoroutine != null)
        {
            StopCoroutine(_timeoutCoroutine);
        }

        _hintText.text = hint.TextLoc;
        _hintText.enabled = true;
        // Combines the hint's vertical alignment flag with horizontal centering to form one
        // TextMeshPro alignment value.
        _hintText.alignment = (TextAlignmentOptions)((int)hint.alignment | (int)_HorizontalAlignmentOptions.Center);

        if(hint.ScreenSprite != null)
        {
            _hintImageOnScreen.sprite = hint.ScreenSprite;
            _hintImageOnScreen.enabled = true;
        }
        else
        {
            _hintImageOnScreen.enabled = false;
        }

        if(hint.Sprite != null)
        {
            _hintImage.sprite = hint.Sprite;
            _hintImage.enabled = true;

        }
        else
        {
            _hintImage.enabled = false;
        }

        _timeoutCoroutine = StartCoroutine(_timeout(hint.Duration));
    }

    private IEnumerator _timeout(float duration)
    {
        yield return new WaitForSeconds(duration);

        // Only the text is hidden; the images stay until the next Announce changes them.
        _hintText.enabled = false;
        _timeoutCoroutine = null;

    }
}
}
