/*
 * Asset holding two parallel lists that SetFontMaterial reads: the font at index i is paired with
 * the material at the same index i.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[CreateAssetMenu(menuName ="60 Lanterix!/Font Materials For Localization")]
public class FontMaterialsForLocalization : ScriptableObject
{
    [SerializeField]
    private List<TMP_FontAsset> _originalFont;

    [SerializeField]
    private List<Material> _fontMaterial;

    public List<TMP_FontAsset> OriginalFont
    {
        get
        {
            return _originalFont;
        }
    }

    public List<Material> FontMaterial
    {
        get
        {
            return _fontMaterial;
        }
    }
}
