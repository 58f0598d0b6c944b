using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Polygons whose shared corners get one averaged normal when compiled.
    /// </summary>
    public class SmoothingGroup
    {
        private static int nextInstanceID_;
        private int instanceID_;
        internal readonly List<SimplePolygon> polygons = new List<SimplePolygon>();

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
