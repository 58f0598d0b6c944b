using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A transform handle in the edited object's space: three axis handles and three plane
    /// handles around a position, turned by rotation and size units long. A drag runs
    /// gizmoStarter once, gizmoProcessor per step and gizmoTerminator at the end.
    /// </summary>
    public abstract class Gizmo
    {
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public float size = 1.0f;
        /// <summary>
        /// The handle under the mouse or being dragged; None for no handle.
        /// </summary>
        public EGizmoAxis selectedAxis = EGizmoAxis.None;

        public GizmoTransformStarter gizmoStarter;
        public GizmoTransformProcessor gizmoProcessor;
        public GizmoTransformTerminator gizmoTerminator;

        /// <summary>
        /// Entries 0 to 2 are the X, Y and Z arrows; 3 to 5 the plane handles across X, Y and Z,
        /// in that order.
        /// </summary>
        protected EGizmoAxis[] gizmoAxisEnums_ = { EGizmoAxis.X, EGizmoAxis.Y, EGizmoAxis.Z, EGizmoAxis.YZ, EGizmoAxis.XZ, EGizmoAxis.XY };
        protected Color[] axisColors_ = { new Color(0.86f, 0.24f, 0.2f, 1.0f), new Color(0.45f, 0.8f, 0.2f, 1.0f), new Color(0.2f, 0.5f, 0.95f, 1.0f) };

        /// <summary>
        /// How close a ray must pass an arrow to grab it.
        /// </summary>
        protected float edgeHitWidth { get { return size * 0.08f; } }

        /// <summary>
        /// Axis i (0 X, 1 Y, 2 Z) turned by the gizmo's rotation.
        /// </summary>
        public Vector3 GetAxis(int i)
        {
            switch (i)
            {
                case 0: return rotation * Vector3.right;
                case 1: return rotation * Vector3.up;
                default: return rotation * Vector3.forward;
            }
        }

        /// <summary>
        /// The selected arrow's direction, or for a plane handle the axis across that plane.
        /// </summary>
        public Vector3 selectedAxisDir
        {
            get
            {
                switch (selectedAxis)
                {
                    case EGizmoAxis.X:
                    case EGizmoAxis.YZ:
                        return GetAxis(0);
                    case EGizmoAxis.Y:
                    case EGizmoAxis.XZ:
                        return GetAxis(1);
                    case EGizmoAxis.Z:
                    case EGizmoAxis.XY:
                        return GetAxis(2);
                    default:
                        return Vector3.zero;
                }
            }
        }

        /// <summary>
        /// The nearest handle hit by a local ray, or null.
        /// </summary>
        public virtual GizmoHitTestResult RayHit(Ray ray)
        {
            return null;
        }

        public virtual void Display()
        {
        }

        /// <summary>
        /// Grabs the handle under the ray; false when none is hit.
        /// </summary>
        public virtual bool StartTransform(Ray ray)
        {
            return false;
        }

        /// <summary>
        /// Moves the grabbed handle to follow the ray; false when nothing is grabbed.
        /// </summary>
        public virtual bool Transform(Ray ray)
        {
            return false;
        }

        /// <summary>
        /// Lets go of the handle and tells the owner the drag is over.
        /// </summary>
        public void EndTransform()
        {
            if (selectedAxis == EGizmoAxis.None)
                return;
            selectedAxis = EGizmoAxis.None;
            gizmoTerminator?.Invoke();
        }

        /// <summary>
        /// Hides object.GetType: a gizmo answers with its kind.
        /// </summary>
        public new abstract EGizmoType GetType();
    }
}
