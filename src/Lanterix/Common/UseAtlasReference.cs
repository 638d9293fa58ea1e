/*
 * On Awake, swaps the Image's sprite for the loaded atlas sprite with the same name from
 * ContentManager. The original sprite is kept when no match exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
  [RequireComponent(typeof(Image))]
  public class UseAtlasReference : MonoBehaviour
  {
    string _spriteName;
    Image _image;
    
    private void Awake()
    {
      _image = GetComponent<Image>();
      _spriteName = _image.sprite.name;
      Sprite newLoadedSprite = ContentManager.GetSprite(_spriteName);
      if (newLoadedSprite != null)
      {
        _image.sprite = newLoadedSprite;
      }
    }
  }
}
