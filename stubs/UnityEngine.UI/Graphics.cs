// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, RawImage, Text) and VertexHelper:
// they keep their values and can build their mesh; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Returns the rect as is, with no pixel snapping, unlike Unity, which adjusts it to the
        /// pixel grid on a pixel-perfect canvas.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : default(Rect);

        /// <summary>Fills vh with a quad over the rect in this graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        /// <summary>
        /// Null is stored as given here, while Unity's Text turns a null into an empty string.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value; }
    }

    /// <summary>Vertices and triangles of a graphic's mesh.</summary>
    public class VertexHelper
    {
        readonly List<Vector3> _positions = new List<Vector3>();
        readonly List<Color32> _colors = new List<Color32>();
        readonly List<Vector2> _uvs = new List<Vector2>();
        readonly List<int> _indices = new List<int>();

        public void Clear()
        {
            _positions.Clear(); _colors.Clear(); _uvs.Clear(); _indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            _positions.Add(position); _colors.Add(color); _uvs.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            _indices.Add(idx0); _indices.Add(idx1); _indices.Add(idx2);
        }
    }
}
