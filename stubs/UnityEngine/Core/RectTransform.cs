// Stand-in for Unity's RectTransform: anchors, pivot and size; a RectTransform without a RectTransform parent is the screen.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_AnchoredPosition;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => m_AnchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => m_AnchorMax = value;
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => m_Pivot = value;
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set => m_AnchoredPosition = value;
        }

        bool IsRoot => !(m_Parent is RectTransform);

        static Vector2 ScreenSize => new Vector2(Screen.width, Screen.height);

        /// <summary>
        /// A parent that is not a RectTransform gives the screen size here, where Unity's parent
        /// size is zero; so SetSizeWithCurrentAnchors on a root subtracts the screen size times the
        /// anchor span.
        /// </summary>
        Vector2 ParentSize => m_Parent is RectTransform p ? p.rect.size : ScreenSize;

        public Rect rect
        {
            get
            {
                // A root's rect is always the full screen and ignores sizeDelta here, whereas
                // Unity sizes a root from its sizeDelta unless a Canvas drives it.
                Vector2 size = IsRoot ? ScreenSize : Vector2.Scale(ParentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ParentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }

        // The point in the parent's space the anchored position is measured from.
        Vector2 AnchorReference()
        {
            Rect pr = ((RectTransform)m_Parent).rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }

        public override Vector3 localPosition
        {
            get
            {
                if (IsRoot)
                {
                    Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                    return m_Parent is null ? centre : m_Parent.InverseTransformPoint(centre);
                }
                Vector2 r = AnchorReference();
                return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalPosition.z);
            }
            set
            {
                m_LocalPosition.z = value.z;
                if (!IsRoot)
                {
                    Vector2 r = AnchorReference();
                    m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                }
            }
        }
    }
}
