using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Mirror modelling: while MirrorPlane is set, every polygon on the positive side of it gets
    /// a mirrored copy on the other side. The copies are made again on each MirrorAll and cannot
    /// be picked.
    /// </summary>
    public static class MirrorHelper
    {
        /// <summary>
        /// The plane to mirror across (local space); null means no mirroring.
        /// </summary>
        public static PlaneEx MirrorPlane;

        private static readonly ConditionalWeakTable<SimplePolygon, object> mirrored_ = new ConditionalWeakTable<SimplePolygon, object>();

        /// <summary>
        /// Drops the mirrored copies on the canvas and, with a mirror plane, makes them again
        /// from the polygons that are not mirrored.
        /// </summary>
        public static void MirrorAll(int canvas, EditableMesh mesh)
        {
            if (mesh == null) return;
            using (new CanvasReconstructor(mesh))
            {
                mesh.Canvas = canvas;
                List<SimplePolygon> originals = new List<SimplePolygon>();
                for (int i = mesh.GetPolygonCount() - 1; i >= 0; --i)
                {
                    SimplePolygon p = mesh.GetPolygon(i);
                    if (IsMirrored(p)) mesh.RemovePolygon(p);
                    else originals.Add(p);
                }
                if (MirrorPlane == null) return;
                for (int i = originals.Count - 1; i >= 0; --i)
                {
                    SimplePolygon copy = Mirror(originals[i]);
                    if (copy == null) continue;
                    mirrored_.Add(copy, null);
                    mesh.AddPurePolygon(copy);
                }
            }
        }

        public static bool IsMirrored(SimplePolygon polygon)
        {
            object unused;
            return polygon != null && mirrored_.TryGetValue(polygon, out unused);
        }

        /// <summary>
        /// True for a position on the mirrored (negative) side of the mirror plane.
        /// </summary>
        public static bool IsMirrored(Vector3 pos)
        {
            return MirrorPlane != null && MirrorPlane.GetDistanceToPoint(pos) < -Comparer.kEpsilon;
        }

        /// <summary>
        /// The reflected copy, its loops turned round so it faces outward like the original;
        /// null for a polygon lying in the mirror plane or behind it.
        /// </summary>
        private static SimplePolygon Mirror(SimplePolygon polygon)
        {
            List<Vertex> vs = polygon.GetVertexList();
            bool front = false;
            for (int i = 0; i < vs.Count; ++i)
            {
                float d = MirrorPlane.GetDistanceToPoint(vs[i].pos);
                if (d < -Comparer.kEpsilon) return null;
                if (d > Comparer.kEpsilon) front = true;
            }
            if (!front) return null;
            SimplePolygon copy = polygon.Clone();
            Vector3 n = MirrorPlane.Normal;
            List<Vertex> cvs = copy.GetVertexList();
            for (int i = 0; i < cvs.Count; ++i)
            {
                cvs[i].pos -= 2 * MirrorPlane.GetDistanceToPoint(cvs[i].pos) * n;
            }
            Vector3 pn = polygon.Plane.Normal;
            Vector3 mirroredNormal = pn - 2 * Vector3.Dot(pn, n) * n;
            copy.Invert();
            copy.Plane = new PlaneEx(mirroredNormal, cvs.Count > 0 ? cvs[0].pos : Vector3.zero);
            return copy;
        }
    }
}
