using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A node of the 2D BSP tree of a polygon. Its splitter stands on the line of its first
    /// coedge, perpendicular to the polygon plane, with the outside of the polygon on its positive
    /// side; a missing positive child means outside, a missing negative child inside.
    /// </summary>
    public class BSPTree2DNode
    {
        private readonly List<Edge> coedges_ = new List<Edge>();
        private PlaneEx plane_;
        private PlaneEx splitter_;
        public BSPTree2DNode positive;
        public BSPTree2DNode negative;

        public List<Edge> Coedges { get { return coedges_; } }

        /// <summary>
        /// The plane of the polygon.
        /// </summary>
        public PlaneEx Plane
        {
            get { return plane_; }
            set
            {
                plane_ = value;
                splitter_ = null;
            }
        }

        public void AddCoEdge(Edge edge)
        {
            coedges_.Add(edge);
            splitter_ = null;
        }

        private PlaneEx Splitter
        {
            get
            {
                if (splitter_ == null && coedges_.Count > 0 && plane_ != null)
                {
                    Edge e = coedges_[0];
                    splitter_ = new PlaneEx(e.p0, e.p1, e.p0 + plane_.Normal);
                }
                return splitter_;
            }
        }

        /// <summary>
        /// Inside or on the border of the polygon.
        /// </summary>
        public bool IsInside(Vector3 pos)
        {
            float d = Splitter.GetDistanceToPoint(pos);
            if (d > Comparer.kEpsilon) return positive != null && positive.IsInside(pos);
            if (d < -Comparer.kEpsilon) return negative == null || negative.IsInside(pos);
            for (int i = 0; i < coedges_.Count; ++i)
            {
                Vector3 c = SimplePolygon.ClosestOnSegment(coedges_[i].p0, coedges_[i].p1, pos);
                if (Comparer.IsEquivalent(c, pos)) return true;
            }
            bool outsideSide = positive != null && positive.IsInside(pos);
            bool insideSide = negative == null || negative.IsInside(pos);
            return outsideSide || insideSide;
        }

        /// <summary>
        /// Intersection when part of the edge runs inside the polygon, Adjacency when it only
        /// runs along or touches the border, None otherwise.
        /// </summary>
        public EIntersection HasIntersection(Edge edge)
        {
            Partitions parts = new Partitions();
            GetPartitions(edge, parts);
            if (parts.negatives.Count > 0) return EIntersection.Intersection;
            if (parts.coincidents.Count > 0 || IsInside(edge.p0) || IsInside(edge.p1)) return EIntersection.Adjacency;
            return EIntersection.None;
        }

        /// <summary>
        /// Cuts the edge down the tree and files each piece under the side it ends on.
        /// </summary>
        public void GetPartitions(Edge edge, Partitions partitions)
        {
            Edge pos, neg;
            ESplitResult result = Splitter.SplitEdge(edge, coedges_, out pos, out neg);
            switch (result)
            {
                case ESplitResult.Positive:
                    Place(pos, positive, partitions, true);
                    break;
                case ESplitResult.Negative:
                    Place(neg, negative, partitions, false);
                    break;
                case ESplitResult.Cross:
                    Place(pos, positive, partitions, true);
                    Place(neg, negative, partitions, false);
                    break;
                default:
                    if (!edge.IsPoint()) partitions.coincidents.Add(edge);
                    break;
            }
        }

        private static void Place(Edge piece, BSPTree2DNode child, Partitions partitions, bool outside)
        {
            if (child != null) child.GetPartitions(piece, partitions);
            else if (outside) partitions.positives.Add(piece);
            else partitions.negatives.Add(piece);
        }
    }
}
