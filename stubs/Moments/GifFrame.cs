// Stand-in for Moments' GifFrame: one captured frame of a GIF, as a texture.
using UnityEngine;

namespace Moments.Encoder
{
    public class GifFrame
    {
        public Texture2D Texture;

        /// <summary>Frees the frame's texture.</summary>
        public void Flush()
        {
            if (Texture != null) Object.Destroy(Texture);
            Texture = null;
        }
    }
}
