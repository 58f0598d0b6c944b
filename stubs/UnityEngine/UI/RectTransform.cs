// Stands in for the Unity engine (UnityEngine.RectTransform, RectTransformUtility): plain stand-in, see README.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A Transform with a rectangle: anchors in the parent's rectangle, a pivot, a size and an
    /// anchored position. The local position follows from these as in Unity; a root canvas is
    /// placed by its Canvas (screen pixels, or in front of its camera).
    /// </summary>
    public class RectTransform : Transform
    {
        private Vector2 anchorMinV = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxV = new Vector2(0.5f, 0.5f);
        private Vector2 pivotV = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaV = new Vector2(100f, 100f);
        private Vector3 anchoredV;

        /// <summary>True until the anchored position is first set or read (it is then taken from the replaced Transform).</summary>
        [NonSerialized]
        private bool fresh = true;

        public Vector2 anchorMin
        {
            get { return anchorMinV; }
            set
            {
                Anchored();
                anchorMinV = value;
            }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxV; }
            set
            {
                Anchored();
                anchorMaxV = value;
            }
        }

        public Vector2 pivot
        {
            get { return pivotV; }
            set
            {
                Anchored();
                pivotV = value;
            }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaV; }
            set { sizeDeltaV = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return Anchored(); }
            set
            {
                Anchored();
                anchoredV = new Vector3(value.x, value.y, anchoredV.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDeltaV, pivotV); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDeltaV -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivotV);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaV, Vector2.one - pivotV); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDeltaV += d;
                anchoredPosition += Vector2.Scale(d, pivotV);
            }
        }

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-pivotV.x * s.x, -pivotV.y * s.y, s.x, s.y);
            }
        }

        /// <summary>Corners in world space: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public override Vector3 localPosition
        {
            get
            {
                Canvas c = DrivingCanvas();
                if (c != null)
                {
                    return ToLocal(c.DrivenPosition());
                }
                Vector3 a = Anchored();
                Vector2 r = ReferencePoint();
                return new Vector3(r.x + a.x, r.y + a.y, a.z);
            }
            set
            {
                if (fresh && Engine.suspendAwake > 0)
                {
                    // Instantiate copies the anchored position itself, then sets the local position
                    // while the copy has no parent yet: the copied anchored position stands.
                    fresh = false;
                    return;
                }
                fresh = false;
                Vector2 r = ReferencePoint();
                anchoredV = new Vector3(value.x - r.x, value.y - r.y, value.z);
                base.localPosition = value;
            }
        }

        public override Quaternion localRotation
        {
            get
            {
                Canvas c = DrivingCanvas();
                if (c == null)
                {
                    return base.localRotation;
                }
                Quaternion w = c.DrivenRotation();
                return parent == null ? w : Quaternion.Inverse(parent.rotation) * w;
            }
            set { base.localRotation = value; }
        }

        public override Vector3 localScale
        {
            get
            {
                Canvas c = DrivingCanvas();
                if (c == null)
                {
                    return base.localScale;
                }
                float s = c.DrivenScale();
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(s / ps.x, s / ps.y, s / ps.z);
            }
            set { base.localScale = value; }
        }

        private Vector3 ToLocal(Vector3 world)
        {
            return parent == null ? world : parent.InverseTransformPoint(world);
        }

        /// <summary>The Canvas that places this object, when it is a root canvas in screen space.</summary>
        private Canvas DrivingCanvas()
        {
            if (gameObject == null)
            {
                return null;
            }
            Canvas c = gameObject.GetComponent<Canvas>();
            return c != null && c.renderMode != RenderMode.WorldSpace && c.isRootCanvas ? c : null;
        }

        /// <summary>The anchored position; the first time, taken from the local position of the replaced Transform.</summary>
        private Vector3 Anchored()
        {
            if (fresh)
            {
                fresh = false;
                Vector3 lp = base.localPosition;
                Vector2 r = ReferencePoint();
                anchoredV = new Vector3(lp.x - r.x, lp.y - r.y, lp.z);
            }
            return anchoredV;
        }

        /// <summary>The size of the rectangle: the stretched part of the parent plus sizeDelta.</summary>
        internal Vector2 Size()
        {
            Canvas c = DrivingCanvas();
            if (c != null)
            {
                float f = c.scaleFactor;
                return new Vector2(Screen.width / f, Screen.height / f);
            }
            return Vector2.Scale(ParentSize(), anchorMaxV - anchorMinV) + sizeDeltaV;
        }

        private Vector2 ParentSize()
        {
            RectTransform p = parent as RectTransform;
            return p == null ? Vector2.zero : p.Size();
        }

        /// <summary>The point in the parent's space that the anchored position counts from.</summary>
        private Vector2 ReferencePoint()
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            Vector2 a = anchorMinV + Vector2.Scale(anchorMaxV - anchorMinV, pivotV);
            return pr.min + Vector2.Scale(pr.size, a);
        }

        /// <summary>The rectangle on the screen (pixels): its corners seen through the canvas's camera.</summary>
        internal Rect ScreenRect()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            Camera cam = canvas == null ? null : canvas.EventCamera;
            Vector3[] corners = new Vector3[4];
            GetWorldCorners(corners);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector2 p = RectTransformUtility.WorldToScreenPoint(cam, corners[i]);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }
    }

    /// <summary>
    /// Conversions between screen points and rectangles.
    /// </summary>
    public static class RectTransformUtility
    {
        /// <summary>A world point on the screen; without a camera world space is screen space (overlay canvases).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Where the screen point meets the rectangle's plane, in world space.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam == null
                ? new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1f), Vector3.forward)
                : cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float d;
            if (!plane.Raycast(ray, out d))
            {
                return false;
            }
            worldPoint = ray.GetPoint(d);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 w;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out w))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}
