// Stand-in for Unity's Transform and RectTransform: the hierarchy, rotation, and the rect of a UI element
// worked out from its size, anchors and parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        private readonly List<Transform> m_liChildren = new List<Transform>();
        private Transform m_parent;

        [SerializeField] private Quaternion m_rotation = Quaternion.identity;

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value);
        }

        public int childCount => m_liChildren.Count;

        public Quaternion rotation
        {
            // The stored value is the local rotation, and the parent's rotation is never combined
            // in. Unity's rotation is in world space, combining the rotations of all ancestors.
            get => m_rotation;
            set => m_rotation = value;
        }

        public Transform GetChild(int _iIndex) => m_liChildren[_iIndex];

        public void Rotate(Vector3 _v3EulerAngles, Space _eSpace) =>
            m_rotation = _eSpace == Space.Self ? m_rotation * Quaternion.Euler(_v3EulerAngles) : Quaternion.Euler(_v3EulerAngles) * m_rotation;

        public void SetParent(Transform _parent, bool _bWorldPositionStays = true)
        {
            // This stub ignores _bWorldPositionStays. When it is true, Unity adjusts the local
            // position, rotation and scale so that the object keeps the same place in the world.
            SetParentSilently(_parent);
            gameObject.Refresh();
        }

        internal void SetParentSilently(Transform _parent)
        {
            m_parent?.m_liChildren.Remove(this);
            m_parent = _parent;
            _parent?.m_liChildren.Add(this);
        }

        internal void CopyFrom(Transform _other)
        {
            foreach (System.Reflection.FieldInfo field in SerializedFields(GetType()))
            {
                field.SetValue(this, field.GetValue(_other));
            }
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_v2AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_v2AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_v2SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_v2Pivot = new Vector2(0.5f, 0.5f);

        [field: SerializeField] public Vector2 anchoredPosition { get; set; }

        public Vector2 anchorMin
        {
            get => m_v2AnchorMin;
            set => SetSizing(ref m_v2AnchorMin, value);
        }

        public Vector2 anchorMax
        {
            get => m_v2AnchorMax;
            set => SetSizing(ref m_v2AnchorMax, value);
        }

        public Vector2 sizeDelta
        {
            get => m_v2SizeDelta;
            set => SetSizing(ref m_v2SizeDelta, value);
        }

        public Vector2 pivot
        {
            get => m_v2Pivot;
            set => m_v2Pivot = value;
        }

        public Rect rect
        {
            get
            {
                Vector2 v2Size = v2GetSize();
                return new Rect(-m_v2Pivot.x * v2Size.x, -m_v2Pivot.y * v2Size.y, v2Size.x, v2Size.y);
            }
        }

        private Vector2 v2GetSize()
        {
            Vector2 v2ParentSize = parent is RectTransform rtParent ? rtParent.v2GetSize() : new Vector2(Screen.width, Screen.height);
            return m_v2SizeDelta + Vector2.Scale(m_v2AnchorMax - m_v2AnchorMin, v2ParentSize);
        }

        // The position of the pivot on the screen; a root fills the screen, as an overlay canvas does.
        internal Vector2 v2GetScreenPosition()
        {
            if (!(parent is RectTransform rtParent))
            {
                return anchoredPosition + Vector2.Scale(m_v2Pivot, new Vector2(Screen.width, Screen.height));
            }
            Vector2 v2Anchor = m_v2AnchorMin + Vector2.Scale(m_v2AnchorMax - m_v2AnchorMin, m_v2Pivot);
            return rtParent.v2GetScreenPosition() + Vector2.Scale(v2Anchor - rtParent.pivot, rtParent.v2GetSize()) + anchoredPosition;
        }

        private void SetSizing(ref Vector2 r_v2Field, Vector2 _v2Value)
        {
            Vector2 v2SizeBefore = v2GetSize();
            r_v2Field = _v2Value;
            if (v2GetSize() != v2SizeBefore && gameObject != null)
            {
                foreach (Component component in gameObject.m_liComponents.ToArray())
                {
                    if (component.m_bEnabledState)
                    {
                        Engine.SendMessage(component, "OnRectTransformDimensionsChange");
                    }
                }
            }
        }
    }
}
