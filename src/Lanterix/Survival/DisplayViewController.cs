/*
 * Opens the assigned window when the mouse is released over this object's collider, unless
 * HandCursor reports the pointer over a game object. The public ShowWindowView opens it directly,
 * without those checks.
 */
using UnityEngine;
using RG.Lanterix.Common;

namespace RG.Lanterix.Survival
{
    public class DisplayViewController : MonoBehaviour
    {
        [SerializeField]
        private WindowView _windowView;

        private void OnMouseUpAsButton()
        {
            if (_windowView == null)
            {
                return;
            }

            if (!Singleton<HandCursor>.Instance.IsPointerOverGameObject())
            {
                _windowView.Show();   
            }
        }

        public void ShowWindowView()
        {
            _windowView.Show();
        }
    }
}
