/*
 * Base for clickable scene objects: releasing the mouse over the object's collider calls
 * ShowWindowView. That opens the assigned window unless HandCursor reports the pointer over a game
 * object or the end-game data says the game should end.
 */
using UnityEngine;
using RG.Lanterix.Common;

namespace RG.Lanterix.Survival
{
    public abstract class DisplayView : MonoBehaviour
    {
        [SerializeField]
        protected WindowView _windowView;

        public virtual void ShowWindowView()
        {
            if (_windowView == null)
            {
                return;
            }

            if (!Singleton<HandCursor>.Instance.IsPointerOverGameObject() && !EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame)
            {
                _windowView.Show();   
            }
        }
        
        private void OnMouseUpAsButton()
        {
            ShowWindowView();
        }
    }
}
