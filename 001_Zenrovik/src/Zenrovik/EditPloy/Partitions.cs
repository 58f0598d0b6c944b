using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Pieces of edges sorted by a 2D BSP tree: positives lie outside the polygon, negatives
    /// inside, coincidents on its border.
    /// </summary>
    public class Partitions
    {
        public List<Edge> positives = new List<Edge>();
        public List<Edge> negatives = new List<Edge>();
        public List<Edge> coincidents = new List<Edge>();

        public void Join(Partitions other)
        {
            positives.AddRange(other.positives);
            negatives.AddRange(other.negatives);
            coincidents.AddRange(other.coincidents);
        }
    }
}
