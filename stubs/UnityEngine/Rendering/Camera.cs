// Stands in for the Unity engine (UnityEngine.Camera): plain stand-in, see README.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        Forward = 1,
        DeferredShading = 3
    }

    /// <summary>
    /// A camera: projects between world, viewport and screen (perspective or orthographic).
    /// Render() draws nothing; a target texture gets the clear color.
    /// </summary>
    public class Camera : Behaviour
    {
        private float? aspectValue;
        private Matrix4x4? projection;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        public RenderTexture targetTexture { get; set; }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float depth { get; set; }

        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        /// <summary>The normalized part of the screen the camera fills.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // Takes the first object carrying the tag and asks it for a Camera, without
                // checking that the camera is enabled, unlike Unity, which gives the first enabled
                // camera tagged MainCamera.
                GameObject go = Engine.FirstWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        private float TargetWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private float TargetHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight);
            }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }

        public float aspect
        {
            get
            {
                if (aspectValue.HasValue)
                {
                    return aspectValue.Value;
                }
                Rect p = pixelRect;
                return p.height == 0f ? 1f : p.width / p.height;
            }
            set { aspectValue = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projection.HasValue)
                {
                    return projection.Value;
                }
                if (orthographic)
                {
                    float hw = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-hw, hw, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { projection = value; }
        }

        public void ResetProjectionMatrix()
        {
            projection = null;
        }

        /// <summary>Nothing is drawn; the target texture gets the clear color.</summary>
        public void Render()
        {
            // Only SolidColor writes to the texture; with Skybox or any other flag the texture is
            // left as it was, whereas Unity would still draw the skybox or the scene.
            if (targetTexture != null && clearFlags == CameraClearFlags.SolidColor)
            {
                targetTexture.Fill(backgroundColor);
            }
        }

        /// <summary>Half size of the view at distance 1 (perspective) or in world units (orthographic).</summary>
        private Vector2 HalfExtent(float z)
        {
            if (orthographic)
            {
                return new Vector2(orthographicSize * aspect, orthographicSize);
            }
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(t * aspect, t);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 e = HalfExtent(c.z);
            float nx = e.x == 0f ? 0f : c.x / e.x;
            float ny = e.y == 0f ? 0f : c.y / e.y;
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 e = HalfExtent(position.z);
            Vector3 c = new Vector3((position.x * 2f - 1f) * e.x, (position.y * 2f - 1f) * e.y, position.z);
            return transform.position + transform.rotation * c;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }

        /// <summary>The ray from the near plane through a screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
