/*
 * Hides an alert panel by stopping each corner's animation and making each corner's image fully
 * transparent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    [System.Serializable]
    public class AlerPanelCorner
    {
        public Image Image;
        public Animation Animation;   

        public void Stop()
        {
            Animation.Stop();

            // Color is a struct, so the alpha is changed on a copy and written back, and red,
            // green and blue stay as they were.
            Color color = Image.color;
            color.a = 0;

            Image.color = color;
        }
    }

    public class AlertPanel : MonoBehaviour {

        public List<AlerPanelCorner> Corners;

        public void Stop()
        {
            foreach(AlerPanelCorner corner in Corners)
            {
                corner.Stop();
            }
        }

    }
}
