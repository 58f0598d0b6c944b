// Stands in for the Unity engine (UnityEngine.Canvas, RenderMode): plain stand-in, see README.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>
    /// The root of a UI. A root canvas in screen space places its RectTransform: over the whole
    /// screen in pixels (overlay), or in front of its camera at planeDistance, filling the view.
    /// </summary>
    public class Canvas : Behaviour
    {
        private float scale = 1f;

        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        /// <summary>Set by the CanvasScaler on a root canvas; nested canvases take the root's.</summary>
        public float scaleFactor
        {
            get
            {
                Canvas root = rootCanvas;
                if (root != this)
                {
                    return root.scaleFactor;
                }
                UI.CanvasScaler scaler = GetComponent<UI.CanvasScaler>();
                return scaler != null && scaler.enabled ? scaler.Compute() : scale;
            }
            set { scale = value; }
        }

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        /// <summary>The camera that maps this canvas to the screen (null: screen pixels).</summary>
        internal Camera EventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                if (root.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return null;
                }
                if (root.renderMode == RenderMode.ScreenSpaceCamera)
                {
                    return root.worldCamera;
                }
                return root.worldCamera != null ? root.worldCamera : Camera.main;
            }
        }

        private bool OnCamera
        {
            get { return renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null; }
        }

        internal Vector3 DrivenPosition()
        {
            if (OnCamera)
            {
                Transform ct = worldCamera.transform;
                return ct.position + ct.forward * planeDistance;
            }
            return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        internal Quaternion DrivenRotation()
        {
            return OnCamera ? worldCamera.transform.rotation : Quaternion.identity;
        }

        internal float DrivenScale()
        {
            float f = scaleFactor;
            if (!OnCamera)
            {
                return f;
            }
            float viewHeight = worldCamera.orthographic
                ? 2f * worldCamera.orthographicSize
                : 2f * planeDistance * Mathf.Tan(worldCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            return viewHeight / (Screen.height / f);
        }
    }
}
