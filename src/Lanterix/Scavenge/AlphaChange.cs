/*
 * Applies one alpha value to a set of sprite renderers, in edit mode too, and only when the value
 * changes.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{

[ExecuteInEditMode]
public class AlphaChange : MonoBehaviour {

    public SpriteRenderer[] spriteRenderers;

    [Range(0f, 1f)]
    public float alpha;

    /// <summary>
    /// Starts at -1, outside the 0–1 range, so the first Update always applies alpha.
    /// </summary>
    private float _prevAlpha = -1;

    private void Update()
    {
        if (_prevAlpha == alpha)
            return;

        _prevAlpha = alpha;

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            Color color = spriteRenderers[i].color;
            color.a = alpha;

            spriteRenderers[i].color = color;
        }
    }
}
}
