/*
 * Fades this object's required CanvasGroup in or out as a coroutine. Each fade first snaps alpha
 * to its start value, then eases it toward the target once per frame, and finally snaps it exactly
 * to the target when it comes within 0.01.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 649

[RequireComponent(typeof(CanvasGroup))]
public class AlphaFadeController : MonoBehaviour
{
    #region Components/variables
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// A single cached instance is reused by every yield in both fades, so no new object is made
    /// each frame.
    /// </summary>
    WaitForEndOfFrame frameWait = new WaitForEndOfFrame();

    private bool _fadeIn;
    private bool _fadeOut;

    [SerializeField]
    private float LerpSpeed = 1f;
    #endregion

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public IEnumerator FadeIn()
    {
        _canvasGroup.alpha = 0f;
        while (true)
        {
            // The factor is LerpSpeed times the frame time, so each frame covers that fraction of
            // the remaining gap. For example, a speed of 1 at 60 fps covers about 1.7%. The value
            // only approaches 1, which is why the 0.99 cut-off is needed. Mathf.Lerp clamps the
            // factor to 1, so a large speed jumps to the target in one step.
            _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 1f, LerpSpeed * Time.deltaTime);
            if (_canvasGroup.alpha >= 0.99f)
            {
                _canvasGroup.alpha = 1f;
                break;
            }
            yield return frameWait;
        }
    }

    public IEnumerator FadeOut()
    {
        _canvasGroup.alpha = 1f;
        while (true)
        {
            _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 0f, LerpSpeed * Time.deltaTime);
            if (_canvasGroup.alpha < 0.01f)
            {
                _canvasGroup.alpha = 0f;
                break;
            }
            yield return frameWait;
        }
    }
}
