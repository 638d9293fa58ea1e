// Stand-in for UnityEngine's Transform and RectTransform: hierarchy and local/world placement (plain values, nothing drawn).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal void CopyLocal(Transform s) { localPos = s.localPos; localRot = s.localRot; localScl = s.localScl; }
        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentValue = this; children.Add(c); }
        }

        #region Hierarchy
        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentValue) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) { Debug.LogError("A Transform cannot be its own parent or child."); return; }
            var (pos, rot, scl) = (position, rotation, lossyScale);
            SetParentRaw(p);
            if (worldPositionStays) { position = pos; rotation = rot; if (p != null) localScl = Div(scl, p.lossyScale); else localScl = scl; }
            EngineLoop.Refresh(gameObject);
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentValue == p) return;
            if (parentValue != null) { parentValue.children.Remove(this); if (p == null) gameObject.sceneHandle = parentValue.root.gameObject.sceneHandle; }
            parentValue = p;
            p?.children.Add(this);
        }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, whereas Unity also reorders root objects among
            // the scene's roots.
            if (parentValue == null) return;
            var l = parentValue.children; l.Remove(this); l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        #endregion

        #region Placement
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 position
        {
            get => parentValue == null ? localPos : parentValue.TransformPoint(localPos);
            set => localPos = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? localRot : parentValue.rotation * localRot;
            set => localRot = (parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value).normalized;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl);
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentValue == null ? v : parentValue.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentValue != null) p = parentValue.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }
        public Matrix4x4 worldToLocalMatrix => Matrix4x4.Scale(Div(Vector3.one, localScl)) * Matrix4x4.Rotate(Quaternion.Inverse(localRot)) * Matrix4x4.Translate(-localPos) * (parentValue == null ? Matrix4x4.identity : parentValue.worldToLocalMatrix);

        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRot * Quaternion.AngleAxis(angle, axis);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
        #endregion
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorRef();
            set => localPosition = new Vector3(value.x + AnchorRef().x, value.y + AnchorRef().y, localPosition.z);
        }

        Vector2 ParentSize() => parent is RectTransform p ? p.rect.size : Vector2.zero;
        /// <summary>Offset of the anchor reference point from the parent's pivot, in the parent's space.</summary>
        Vector2 AnchorRef()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var pr = p.rect; var anchorPoint = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
            return new Vector2(pr.x + pr.width * anchorPoint.x, pr.y + pr.height * anchorPoint.y);
        }

        public Rect rect
        {
            get
            {
                var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize());
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis; var s = sizeDelta; var ps = ParentSize();
            s[i] = size - ps[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = s;
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }

    /// <summary>Stand-in for UnityEngine.Matrix4x4: the transform matrices the code reads (row-major fields mRC).</summary>
    [Serializable]
    public struct Matrix4x4
    {
        /// <summary>
        /// The fields are declared row by row, while Unity's struct declares them column by column,
        /// so field order and memory layout differ.
        /// </summary>
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
        public float this[int r, int c]
        {
            // Any row or column outside 0 to 2 reads row or column 3, unlike Unity, which throws
            // IndexOutOfRangeException for an index outside 0 to 3.
            get => r switch { 0 => c switch { 0 => m00, 1 => m01, 2 => m02, _ => m03 }, 1 => c switch { 0 => m10, 1 => m11, 2 => m12, _ => m13 }, 2 => c switch { 0 => m20, 1 => m21, 2 => m22, _ => m23 }, _ => c switch { 0 => m30, 1 => m31, 2 => m32, _ => m33 } };
            set
            {
                // An index outside the 4×4 range writes m33 instead of throwing as Unity does.
                switch (r * 4 + c)
                {
                    case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
                    case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
                    case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
                    case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
                }
            }
        }
        public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
        public static Matrix4x4 Scale(Vector3 v) { var m = identity; m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; return m; }
        public static Matrix4x4 Rotate(Quaternion q)
        {
            var m = identity; Vector3 x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward;
            m.m00 = x.x; m.m10 = x.y; m.m20 = x.z; m.m01 = y.x; m.m11 = y.y; m.m21 = y.z; m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
            return m;
        }
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var m = new Matrix4x4();
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }
        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
}
