using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Sets the alpha hit test minimum threshold of an image.
/// </summary>
public class SetAlphaHitMinimumThreshold : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    private void Start()
    {
        // A threshold of 1 accepts only hits on fully opaque pixels; Unity requires the sprite
        // texture to be readable for this test.
        _image.alphaHitTestMinimumThreshold = 1.0f;
    }
}
