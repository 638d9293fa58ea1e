/*
 * A menu entry whose click fires the tutorial event until the tutorial-completed flag is set, and
 * the normal click event after that. A disabled entry ignores clicks.
 */
using RG.Lanterix.EventEditor;
using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Menu {
    public class IconManagerNewGameClick : IconManager {
        [SerializeField]
        GlobalBoolVariable tutorialCompleted;

        [SerializeField]
        protected UnityEvent OnClickTutorial;

        public override void Click() {
			if(!isInteractable)
				return;
            
            if (tutorialCompleted.Value) {
                OnClick.Invoke();
            } else {
                OnClickTutorial.Invoke();
            }
        }
    }
}
