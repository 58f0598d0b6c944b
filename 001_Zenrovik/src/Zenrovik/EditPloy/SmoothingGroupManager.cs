using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The smoothing groups of a mesh and the averaged normals they give; a polygon in no group
    /// is shaded flat.
    /// </summary>
    public class SmoothingGroupManager
    {
        private readonly EditableMesh mesh_;
        private readonly List<SmoothingGroup> groups_ = new List<SmoothingGroup>();
        private Dictionary<SimplePolygon, SmoothingGroup> groupOf_;

        public SmoothingGroupManager(EditableMesh mesh)
        {
            mesh_ = mesh;
        }

        public int GetSmoothingGroupCount()
        {
            return groups_.Count;
        }

        public SmoothingGroup GetSmoothingGroup(int index)
        {
            return groups_[index];
        }

        /// <summary>
        /// Drops polygons that left the mesh and groups left empty.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < groups_.Count; ++i) groups_[i].polygons.RemoveAll(p => !mesh_.ContainsAnywhere(p));
            groups_.RemoveAll(g => g.polygons.Count == 0);
            Invalidate();
        }

        /// <summary>
        /// Forgets the polygon-to-group table, which is made again on the next normal query.
        /// </summary>
        public void Invalidate()
        {
            groupOf_ = null;
        }

        /// <summary>
        /// The normal of a polygon corner: the plane normal, or for a grouped polygon the average
        /// of the normals of all group members that have a corner there.
        /// </summary>
        internal Vector3 GetNormal(SimplePolygon polygon, Vector3 pos)
        {
            if (groupOf_ == null)
            {
                groupOf_ = new Dictionary<SimplePolygon, SmoothingGroup>();
                for (int i = 0; i < groups_.Count; ++i)
                {
                    foreach (SimplePolygon p in groups_[i].polygons) groupOf_[p] = groups_[i];
                }
            }
            SmoothingGroup group;
            if (!groupOf_.TryGetValue(polygon, out group)) return polygon.Plane.Normal;
            Vector3 sum = Vector3.zero;
            foreach (SimplePolygon p in group.polygons)
            {
                if (p.FindVertexIndex(pos) >= 0) sum += p.Plane.Normal;
            }
            return sum.sqrMagnitude > 1e-12f ? sum.normalized : polygon.Plane.Normal;
        }

        internal void CopyFrom(SmoothingGroupManager other, Dictionary<SimplePolygon, SimplePolygon> map)
        {
            groups_.Clear();
            for (int i = 0; i < other.groups_.Count; ++i)
            {
                SmoothingGroup group = new SmoothingGroup();
                foreach (SimplePolygon p in other.groups_[i].polygons)
                {
                    SimplePolygon clone;
                    if (map.TryGetValue(p, out clone)) group.polygons.Add(clone);
                }
                groups_.Add(group);
            }
            Invalidate();
        }
    }
}
