// Stand-in for Unity's RectTransform (Unity UI): a Transform with anchors, pivot and size; its rect and anchored position are computed from them.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        public Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public RectTransform() { }

        public Vector2 pivot { get => m_Pivot; set { var p = anchoredPosition; m_Pivot = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        // Size: sizeDelta plus the part of the parent's size spanned by the anchors; placed around the pivot.
        public Rect rect
        {
            get
            {
                var parentRect = ParentRect;
                float w = m_SizeDelta.x + parentRect.width * (m_AnchorMax.x - m_AnchorMin.x);
                float h = m_SizeDelta.y + parentRect.height * (m_AnchorMax.y - m_AnchorMin.y);
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        // The point in the parent that anchoredPosition is measured from.
        Vector2 AnchorReference
        {
            get
            {
                var r = ParentRect;
                return new Vector2(r.x + r.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                    r.y + r.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { var l = localPosition; var a = AnchorReference; return new Vector2(l.x - a.x, l.y - a.y); }
            set { var a = AnchorReference; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentRect = ParentRect;
            var s = m_SizeDelta;
            if (axis == Axis.Horizontal) s.x = size - parentRect.width * (m_AnchorMax.x - m_AnchorMin.x);
            else s.y = size - parentRect.height * (m_AnchorMax.y - m_AnchorMin.y);
            m_SizeDelta = s;
        }
    }
}
