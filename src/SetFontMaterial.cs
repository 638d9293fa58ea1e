/*
 * Keeps a TextMeshPro label's material matched to its font, in edit mode as well: OnEnable applies
 * it, and Update reapplies it whenever the font differs from the last one matched.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
[ExecuteInEditMode]
public class SetFontMaterial : MonoBehaviour
{
    [SerializeField]
    private FontMaterialsForLocalization _fontData;

    private TextMeshProUGUI _textMeshPro;
    private TMP_FontAsset _lastFont = null;

    private void Awake()
    {
        _textMeshPro = GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
        SetMaterial();
    }

    private void Update()
    {
        if (_textMeshPro.font != _lastFont)
        {
            SetMaterial();
        }
    }

    private void SetMaterial()
    {
        // Looks up the font in the parallel lists and applies the material at the same index. With
        // no match, _lastFont is not updated, so Update retries every frame; duplicate fonts let
        // the last index win.
        for (int i = 0; i < _fontData.OriginalFont.Count; i++)
        {
            if (_fontData.OriginalFont[i] == null)
            {
                continue;
            }

            if (_textMeshPro.font == _fontData.OriginalFont[i])
            {
                _textMeshPro.fontMaterial = _fontData.FontMaterial[i];
                _lastFont = _textMeshPro.font;
            }
        }

    }
}
