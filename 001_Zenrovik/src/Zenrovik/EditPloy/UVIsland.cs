using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A group of unwrapped polygons that share one piece of UV space.
    /// </summary>
    public class UVIsland
    {
        private static int nextInstanceID_;
        private readonly EditableMesh mesh_;
        private int instanceID_;
        internal readonly List<SimplePolygon> polygons = new List<SimplePolygon>();

        public UVIsland(EditableMesh mesh)
        {
            mesh_ = mesh;
        }

        public void AddPolygon(SimplePolygon polygon)
        {
            if (polygon != null && !polygons.Contains(polygon)) polygons.Add(polygon);
        }

        public void RemovePolygon(SimplePolygon polygon)
        {
            polygons.Remove(polygon);
        }

        public bool Contains(SimplePolygon polygon)
        {
            return polygons.Contains(polygon);
        }

        /// <summary>
        /// Drops polygons that left the mesh or are no longer unwrapped.
        /// </summary>
        public void Refresh()
        {
            polygons.RemoveAll(p => !p.IsUnwrapped() || !mesh_.ContainsAnywhere(p));
        }

        /// <summary>
        /// Gives a new id, so copies made for undo are told apart from the originals.
        /// </summary>
        public void AssignInstanceID()
        {
            instanceID_ = ++nextInstanceID_;
        }

        public int InstanceID { get { return instanceID_; } }
    }
}
