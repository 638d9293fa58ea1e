/*
 * UI Image that draws its rect as a skewed quad. The mesh the base class builds is cleared and
 * replaced by four corners shifted by skewX and skewY, with UVs spanning 0 to 1, and the quad is
 * drawn as two triangles.
 */
using UnityEngine;
using UnityEngine.UI;
using RG.Lanterix.Common;

namespace RG.Lanterix.Menu
{
	public class SkewedImage : Image
	{
		[SerializeField]
		private float skewX;
		[SerializeField]
		private float skewY;

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			base.OnPopulateMesh(vh);
			Rect r = GetPixelAdjustedRect();
			var v = new Vector4( r.x,r.y,r.x + r.width, r.y + r.height);
			Color32 color32 = color;
			vh.Clear();
			// The bottom edge moves by -skewX and the top by +skewX, and the left side by -skewY
			// and the right by +skewY. For example, skewX 10 shifts the bottom 10 left and the top
			// 10 right, so the sides lean right.
			vh.AddVert(new Vector3(v.x - skewX, v.y - skewY), color32, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(v.x + skewX, v.w - skewY), color32, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(v.z + skewX, v.w + skewY), color32, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(v.z - skewX, v.y + skewY), color32, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}
}
