/*
 * Groups a mesh's unwrapped polygons into UV islands, which are kept in a list in the order they
 * were created. AddPolygon puts a polygon into the first island that holds a polygon sharing one
 * of its edges, or else opens a new island. FindUVIsland is a linear search over the islands.
 * Refresh lets each island update itself and then drops any island left empty. CopyFrom rebuilds
 * the same grouping for cloned polygons through a polygon map.
 */
using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The UV islands of a mesh. An unwrapped polygon added here joins the island of a polygon
    /// it shares an edge with, or starts its own.
    /// </summary>
    public class UVIslandManager
    {
        /// <summary>
        /// The mesh handed to every island this manager creates, including the ones rebuilt by
        /// CopyFrom.
        /// </summary>
        private readonly EditableMesh mesh_;
        private readonly List<UVIsland> islands_ = new List<UVIsland>();

        public UVIslandManager(EditableMesh mesh)
        {
            mesh_ = mesh;
        }

        public int GetUVIslandCount()
        {
            return islands_.Count;
        }

        public UVIsland GetUVIsland(int index)
        {
            return islands_[index];
        }

        public void AddPolygon(SimplePolygon polygon)
        {
            // Null, not-unwrapped and already-grouped polygons are ignored, so adding a polygon
            // twice leaves it in one island.
            if (polygon == null || !polygon.IsUnwrapped() || FindUVIsland(polygon) != null) return;
            int edges = polygon.GetEdgeCount();
            // The scan stops at the first match, so a polygon touching two islands joins only the
            // earlier one; islands are not merged here.
            for (int i = 0; i < islands_.Count; ++i)
            {
                foreach (SimplePolygon other in islands_[i].polygons)
                {
                    for (int k = 0; k < edges; ++k)
                    {
                        if (other.FindEdgeIndexPair(polygon.GetPureEdge(k)) == null) continue;
                        islands_[i].AddPolygon(polygon);
                        return;
                    }
                }
            }
            UVIsland island = new UVIsland(mesh_);
            island.AddPolygon(polygon);
            islands_.Add(island);
        }

        public UVIsland FindUVIsland(SimplePolygon polygon)
        {
            for (int i = 0; i < islands_.Count; ++i)
            {
                if (islands_[i].Contains(polygon)) return islands_[i];
            }
            return null;
        }

        /// <summary>
        /// Refreshes every island and drops the empty ones.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < islands_.Count; ++i) islands_[i].Refresh();
            islands_.RemoveAll(island => island.polygons.Count == 0);
        }

        internal void CopyFrom(UVIslandManager other, Dictionary<SimplePolygon, SimplePolygon> map)
        {
            islands_.Clear();
            for (int i = 0; i < other.islands_.Count; ++i)
            {
                UVIsland island = new UVIsland(mesh_);
                foreach (SimplePolygon p in other.islands_[i].polygons)
                {
                    SimplePolygon clone;
                    // Polygons with no clone in the map are skipped; the island is still added,
                    // possibly empty, until the next Refresh drops it.
                    if (map.TryGetValue(p, out clone)) island.AddPolygon(clone);
                }
                islands_.Add(island);
            }
        }
    }
}
