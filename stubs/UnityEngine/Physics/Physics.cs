// Stands in for the Unity engine (UnityEngine.Physics, RaycastHit, colliders): plain stand-in, see README.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    /// <summary>What a ray met.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        /// <summary>
        /// Always the collider's own transform in this stub; Unity gives the transform of the
        /// attached Rigidbody when there is one.
        /// </summary>
        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    /// <summary>
    /// Ray casts against the enabled colliders of active objects whose layer is in the mask.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool queriesHitBackfaces { get; set; }

        public static bool Raycast(Ray ray)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // queryTriggerInteraction is passed on but Cast never reads it, so no collider counts
            // as a trigger; Unity skips or hits trigger colliders according to this setting.
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count == 0 ? new RaycastHit() : hits[0];
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            return Raycast(new Ray(origin, direction));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Cast(ray, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return Cast(ray, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        /// <summary>Every hit along the ray, nearest first; equal distances keep the scene's order (a stable sort).</summary>
        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Object o in Engine.FindAll(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            // This sort also orders RaycastAll's results nearest first, whereas Unity returns them
            // in no set order.
            return hits.OrderBy(h => h.distance).ToList();
        }
    }

    /// <summary>A shape that rays can hit.</summary>
    public abstract class Collider : Behaviour
    {

        public abstract Bounds bounds { get; }

        /// <summary>Casts a ray against this collider only.</summary>
        public abstract bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance);
    }

    /// <summary>A box (center and size in local space), turned and scaled with its object.</summary>
    public class BoxCollider : Collider
    {
        /// <summary>Fits the mesh present when the collider is added, as Unity does on adding (a unit box without one).</summary>
        internal void Fit()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            if (f != null && f.sharedMesh != null)
            {
                center = f.sharedMesh.bounds.center;
                size = f.sharedMesh.bounds.size;
            }
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return Renderer.WorldBox(new Bounds(center, size), transform.localToWorldMatrix); }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Matrix4x4 toLocal = toWorld.inverse;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = s;
                }
                tFar = Mathf.Min(tFar, t2);
            }
            if (tNear > tFar || tNear < 0f || axis < 0)
            {
                return false;
            }
            Vector3 world = toWorld.MultiplyPoint3x4(o + d * tNear);
            float dist = Vector3.Distance(ray.origin, world);
            if (dist > maxDistance)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            hitInfo.point = world;
            hitInfo.distance = dist;
            hitInfo.normal = toLocal.transpose.MultiplyVector(n).normalized;
            hitInfo.collider = this;
            return true;
        }
    }

    /// <summary>A triangle mesh; rays hit the front faces.</summary>
    public class MeshCollider : Collider
    {
        /// <summary>The mesh hit; as in Unity, the object's mesh when the collider is added.</summary>
        public Mesh sharedMesh { get; set; }

        internal void Fit()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            sharedMesh = f != null ? f.sharedMesh : null;
        }

        /// <summary>
        /// Read by neither Raycast nor bounds here, so the exact triangles are always hit; in Unity
        /// a convex MeshCollider is hit as its convex hull.
        /// </summary>
        public bool convex { get; set; }

        public override Bounds bounds
        {
            get { return sharedMesh == null ? new Bounds(transform.position, Vector3.zero) : Renderer.WorldBox(sharedMesh.bounds, transform.localToWorldMatrix); }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Mesh m = sharedMesh;
            if (m == null)
            {
                return false;
            }
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Vector3[] v = m.vertices;
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = toWorld.MultiplyPoint3x4(v[i]);
            }
            int[] t = m.triangles;
            float best = maxDistance;
            bool found = false;
            Vector3 dir = ray.direction;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a);
                if (!Physics.queriesHitBackfaces && Vector3.Dot(n, dir) >= 0f)
                {
                    continue;
                }
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-12f)
                {
                    continue;
                }
                float inv = 1f / det;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f)
                {
                    continue;
                }
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(dir, q) * inv;
                if (w < 0f || u + w > 1f)
                {
                    continue;
                }
                float dist = Vector3.Dot(e2, q) * inv;
                if (dist >= 0f && dist <= best)
                {
                    best = dist;
                    found = true;
                    hitInfo.point = ray.origin + dir * dist;
                    hitInfo.distance = dist;
                    hitInfo.normal = n.normalized;
                    hitInfo.collider = this;
                }
            }
            return found;
        }
    }
}
