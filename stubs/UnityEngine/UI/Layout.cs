// Stands in for the Unity engine (UnityEngine.UI.GridLayoutGroup, LayoutRebuilder, CanvasScaler, GraphicRaycaster; UnityEngine.RectOffset): plain stand-in, see README.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Margins on the four sides of a layout.
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public int horizontal
        {
            get { return left + right; }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Places its active children in a grid of cells from the top left inside the padding, row by
    /// row (each frame in LateUpdate, or at once through SetLayoutVertical or LayoutRebuilder).
    /// </summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        public RectOffset padding { get; set; } = new RectOffset();

        public Constraint constraint { get; set; }

        public int constraintCount { get; set; } = 2;

        private void LateUpdate()
        {
            SetLayoutVertical();
        }

        /// <summary>A group shown during a frame is laid out before that frame is drawn, as Unity rebuilds a newly enabled layout.</summary>
        protected override void OnEnable()
        {
            SetLayoutVertical();
        }

        /// <summary>Sets each active child's anchors to the top left, its size to the cell and its place in the grid.</summary>
        public void SetLayoutVertical()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null)
            {
                return;
            }
            int count = 0;
            foreach (Transform t in rt)
            {
                if (t.gameObject.activeSelf && t is RectTransform)
                {
                    count++;
                }
            }
            int columns;
            if (constraint == Constraint.FixedColumnCount)
            {
                columns = Mathf.Max(1, constraintCount);
            }
            else if (constraint == Constraint.FixedRowCount)
            {
                columns = Mathf.Max(1, Mathf.CeilToInt(count / (float)Mathf.Max(1, constraintCount)));
            }
            else
            {
                float step = cellSize.x + spacing.x;
                float width = rt.rect.width - padding.horizontal;
                columns = step <= 0f ? 1 : Mathf.Max(1, Mathf.FloorToInt((width + spacing.x + 0.001f) / step));
            }
            int i = 0;
            foreach (Transform t in rt)
            {
                RectTransform child = t as RectTransform;
                if (child == null || !t.gameObject.activeSelf)
                {
                    continue;
                }
                int col = i % columns;
                int row = i / columns;
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                child.sizeDelta = cellSize;
                child.anchoredPosition = new Vector2(
                    padding.left + col * (cellSize.x + spacing.x) + child.pivot.x * cellSize.x,
                    -(padding.top + row * (cellSize.y + spacing.y) + (1f - child.pivot.y) * cellSize.y));
                i++;
            }
        }
    }

    /// <summary>
    /// Applies the layout groups under a RectTransform now.
    /// </summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            GridLayoutGroup[] groups = layoutRoot.GetComponentsInChildren<GridLayoutGroup>();
            for (int i = groups.Length - 1; i >= 0; i--)
            {
                if (groups[i].isActiveAndEnabled)
                {
                    groups[i].SetLayoutVertical();
                }
            }
        }
    }

    /// <summary>
    /// Sets the canvas's scale factor: constant, or from the screen size against a reference resolution.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand,
            Shrink
        }

        public ScaleMode uiScaleMode { get; set; }

        public ScreenMatchMode screenMatchMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get; set; }

        public float scaleFactor { get; set; } = 1f;

        internal float Compute()
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f)
            {
                return scaleFactor;
            }
            float w = Screen.width / referenceResolution.x;
            float h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand:
                    return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink:
                    return Mathf.Max(w, h);
                default:
                    return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight));
            }
        }
    }

    /// <summary>
    /// Kept on canvases as in Unity scenes; the EventSystem's raycast covers the graphics of every canvas.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
