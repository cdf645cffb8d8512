using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// A copy of the GridLayoutGroup component that aligns an incomplete last row on its own.
    /// </summary>
    [AddComponentMenu("UI/Layout/Custom Grid Layout Group")]
    public class CustomGridLayoutGroup : GridLayoutGroup
    {

        /// <summary>
        /// Called by the layout system to calculate the horizontal layout size.
        /// Also see ILayoutElement
        /// </summary>
        public override void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }

        /// <summary>
        /// Called by the layout system to calculate the vertical layout size.
        /// Also see ILayoutElement
        /// </summary>
        public override void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }

        /// <summary>
        /// Same as GridLayoutGroup, except that the last, possibly incomplete row or column gets
        /// its own start offset and mirroring, so child alignment applies to it separately.
        /// </summary>
        private void SetCellsAlongAxis(int axis)
        {
            int rectChildCount = rectChildren.Count;

            // Normally a Layout Controller should only set horizontal values when invoked for the horizontal axis
            // and only vertical values when invoked for the vertical axis.
            // However, in this case we set both the horizontal and vertical position when invoked for the vertical axis.
            // Since we only set the horizontal position and not the size, it shouldn't affect children's layout,
            // and thus shouldn't break the rule that all horizontal layout must be calculated before all vertical layout.

            if (axis == 0)
            {
                // Only set the sizes when invoked for horizontal axis, not the positions.
                for (int i = 0; i < rectChildCount; i++)
                {
                    RectTransform rect = rectChildren[i];

                    // Marks these properties as driven so the inspector locks them and the tracker
                    // can release them later.
                    m_Tracker.Add(this, rect,
                        DrivenTransformProperties.Anchors |
                        DrivenTransformProperties.AnchoredPosition |
                        DrivenTransformProperties.SizeDelta);

                    // Vector2.up puts both anchors at the top-left, which SetChildAlongAxis
                    // positions from.
                    rect.anchorMin = Vector2.up;
                    rect.anchorMax = Vector2.up;
                    rect.sizeDelta = cellSize;
                }
                return;
            }

            float width = rectTransform.rect.size.x;
            float height = rectTransform.rect.size.y;

            int cellCountX = 1; // Number of columns
            int cellCountY = 1; // Number of rows
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;

                if (rectChildCount > cellCountX)
                {
                    // Ceiling division: 7 children in 3 columns gives 7/3 + 1 = 3 rows.
                    cellCountY = rectChildCount / cellCountX + (rectChildCount % cellCountX > 0 ? 1 : 0);
                }
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellCountY = m_ConstraintCount;

                if (rectChildCount > cellCountY)
                {
                    cellCountX = rectChildCount / cellCountY + (rectChildCount % cellCountY > 0 ? 1 : 0);
                }
            }
            else
            {
                // A non-positive step would divide by zero or go negative; int.MaxValue is clamped
                // to the child count below.
                if (cellSize.x + spacing.x <= 0)
                    cellCountX = int.MaxValue;
                else
                    cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));

                if (cellSize.y + spacing.y <= 0)
                    cellCountY = int.MaxValue;
                else
                    cellCountY = Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
            }

            // Corner order is UpperLeft, UpperRight, LowerLeft, LowerRight, so cornerX 1 means
            // right-aligned and cornerY 1 means bottom-aligned.
            int cornerX = (int)startCorner % 2;
            int cornerY = (int)startCorner / 2;

            int cellsPerMainAxis, actualCellCountX, actualCellCountY;
            if (startAxis == Axis.Horizontal)
            {
                cellsPerMainAxis = cellCountX;
                // Counts only the occupied cells: 5 children with 3 columns gives 3 columns and 2
                // rows, so empty cells do not widen requiredSpace.
                actualCellCountX = Mathf.Clamp(cellCountX, 1, rectChildCount);
                actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(rectChildCount / (float)cellsPerMainAxis));
            }
            else
            {
                cellsPerMainAxis = cellCountY;
                actualCellCountY = Mathf.Clamp(cellCountY, 1, rectChildCount);
                actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt(rectChildCount / (float)cellsPerMainAxis));
            }

            float spacingX = spacing.x;
            float spacingY = spacing.y;
            Vector2 requiredSpace = new Vector2(
                actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacingX,
                actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacingY
            );
            Vector2 startOffset = new(GetStartOffset(0, requiredSpace.x), GetStartOffset(1, requiredSpace.y));

            // The cell count of the last, possibly incomplete row.
            int lastRowCellCount = rectChildCount % cellsPerMainAxis;
            if (lastRowCellCount == 0) lastRowCellCount = cellsPerMainAxis;
            // Only the main axis shrinks for the last row; the cross axis keeps the full count.
            int lastRowCellCountX = startAxis == Axis.Horizontal ? lastRowCellCount : actualCellCountX;
            int lastRowCellCountY = startAxis == Axis.Vertical ? lastRowCellCount : actualCellCountY;

            Vector2 lastRowRequiredSpace = new Vector2(
                lastRowCellCountX * cellSize.x + (lastRowCellCountX - 1) * spacingX,
                lastRowCellCountY * cellSize.y + (lastRowCellCountY - 1) * spacingY
            );

            // Separate offset so a centred grid centres a short last row on its own width instead
            // of starting it under the first column.
            Vector2 lastRowStartOffset = new(GetStartOffset(0, lastRowRequiredSpace.x), GetStartOffset(1, lastRowRequiredSpace.y));

            for (int i = 0; i < rectChildCount; i++)
            {
                // True only for the last lastRowCellCount children: with 7 children and 1 in the
                // last row, only i = 6.
                bool inLastRow = i + 1 > rectChildCount - lastRowCellCount;
                Vector2 offset = inLastRow ? lastRowStartOffset : startOffset;


                int positionX;
                int positionY;
                if (startAxis == Axis.Horizontal)
                {
                    positionX = i % cellsPerMainAxis;
                    positionY = i / cellsPerMainAxis;
                }
                else
                {
                    positionX = i / cellsPerMainAxis;
                    positionY = i % cellsPerMainAxis;
                }

                // Mirrors against the last row's own count, so a short last row still starts at
                // the chosen corner.
                if (cornerX == 1)
                    positionX = (inLastRow ? lastRowCellCountX : actualCellCountX) - 1 - positionX;
                if (cornerY == 1)
                    positionY = (inLastRow ? lastRowCellCountY : actualCellCountY) - 1 - positionY;

                SetChildAlongAxis(rectChildren[i], 0, offset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
                SetChildAlongAxis(rectChildren[i], 1, offset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
            }
        }
    }
}
