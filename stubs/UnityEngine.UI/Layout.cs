// Stand-in for Unity UI's layout system: LayoutGroup with the members a grid layout uses, GridLayoutGroup's
// settings, and LayoutRebuilder, which lays out a group's active children at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        AnchoredPosition = 1,
        Anchors = 2,
        SizeDelta = 4
    }

    /// <summary>Marks properties as driven in Unity's editor; there is no editor here, so it keeps nothing.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object _driver, RectTransform _rectTransform, DrivenTransformProperties _eProperties)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected DrivenRectTransformTracker m_Tracker;

        public RectOffset padding => m_Padding;

        public TextAnchor childAlignment => m_ChildAlignment;

        protected RectTransform rectTransform => (RectTransform)transform;

        protected List<RectTransform> rectChildren { get; } = new List<RectTransform>();

        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        internal void CollectRectChildren()
        {
            rectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                // Unlike Unity, children whose layout element sets ignoreLayout are still
                // collected here.
                if (transform.GetChild(i) is RectTransform rtChild && rtChild.gameObject.activeInHierarchy)
                {
                    rectChildren.Add(rtChild);
                }
            }
        }

        /// <summary>Where children that need the given space start on an axis, after padding and alignment.</summary>
        protected float GetStartOffset(int _iAxis, float _fRequiredSpaceWithoutPadding)
        {
            float fSurplus = rectTransform.rect.size[_iAxis] - _fRequiredSpaceWithoutPadding - (_iAxis == 0 ? padding.horizontal : padding.vertical);
            float fAlignment = (_iAxis == 0 ? (int)childAlignment % 3 : (int)childAlignment / 3) * 0.5f;
            return (_iAxis == 0 ? padding.left : padding.top) + fSurplus * fAlignment;
        }

        /// <summary>Places a child anchored at the top left: position from the left or down from the top.</summary>
        protected void SetChildAlongAxis(RectTransform _rect, int _iAxis, float _fPosition, float _fSize)
        {
            // Unity first sets the child's anchors to the top left; this stub leaves anchors
            // unchanged, so placement is top-left only for children already anchored there.
            Vector2 v2Size = _rect.sizeDelta;
            v2Size[_iAxis] = _fSize;
            _rect.sizeDelta = v2Size;
            Vector2 v2Position = _rect.anchoredPosition;
            v2Position[_iAxis] = _iAxis == 0 ? _fPosition + _fSize * _rect.pivot.x : -_fPosition - _fSize * (1f - _rect.pivot.y);
            _rect.anchoredPosition = v2Position;
        }
    }

    /// <summary>
    /// Abstract here with only the settings; Unity's GridLayoutGroup is a concrete component that
    /// places its own cells.
    /// </summary>
    public abstract class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight
        }

        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        [SerializeField] protected Corner m_StartCorner;
        [SerializeField] protected Axis m_StartAxis;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing;
        [SerializeField] protected Constraint m_Constraint;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner => m_StartCorner;
        public Axis startAxis => m_StartAxis;
        public Vector2 cellSize => m_CellSize;
        public Vector2 spacing => m_Spacing;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform _layoutRoot)
        {
            // Only groups on the root's own object run, with no size calculation and no nested
            // groups or fitters, which Unity's rebuild also handles.
            foreach (LayoutGroup group in _layoutRoot.gameObject.m_liComponents.OfType<LayoutGroup>().ToArray())
            {
                if (group.isActiveAndEnabled)
                {
                    group.CollectRectChildren();
                    group.SetLayoutHorizontal();
                    group.SetLayoutVertical();
                }
            }
        }
    }
}
