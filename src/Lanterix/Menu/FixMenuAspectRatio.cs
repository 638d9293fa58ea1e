/*
 * Sets the main camera's field of view to height/width × 46.933 whenever the screen size changes,
 * in the editor too; 1920×1080 gives about 26.4.
 */
using UnityEngine;

namespace RG.Lanterix.Menu {
    [ExecuteInEditMode]
    public class FixMenuAspectRatio : MonoBehaviour {
        Vector2 size = Vector2.zero;

        private void Start() {
        }
        private void Update() {
            if (size.x == Screen.width && size.y == Screen.height)
                return;
            size = new Vector2(Screen.width, Screen.height);
            Camera.main.fieldOfView = size.y / size.x * 46.933f;
        }
    }
}
