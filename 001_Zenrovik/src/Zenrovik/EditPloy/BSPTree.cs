/*
 * Builds a binary space partition over a closed outline lying in a 3D plane, and approximates an
 * arc by chords for ray picking. Each tree node splits on one outline edge's line, extended along
 * the outline's normal into a cutting plane. It sends the other edges, or their split halves, to
 * its positive or negative child. An open polygon or an empty point list leaves a null root, so
 * IsInside returns false, HasIntersection returns None and per-edge partitions stay empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy {
    
public struct ArcShape
{
    public Vector3 center;
    public Vector3 normal;
    public Vector3 from;
    public float angle;
    public float size;
    public int segment_count;
    public Quaternion rot;

    public PlaneEx plane
    {
        get
        {
            return new PlaneEx(normal, center);
        }
    }
    
    /// <summary>
    /// Lifts the chords between consecutive points from MathUtil.CreatePointsOnArc into 3D and
    /// stops at the first chord the ray hits within hit_width. With fewer than two points, no chord
    /// is tested and t stays 0.
    /// </summary>
    public bool RayHit(Vector3 origin, Vector3 dir, out float t, float hit_width = 0.02f)
    {
        t = 0;
        List<Vector2> points;
        MathUtil.CreatePointsOnArc(this, out points);

        PlaneEx plane = this.plane;
        
        for (int i = 0; i < points.Count - 1; ++i)
        {
            Edge edge = new Edge(plane.FromPlaneCoord(points[i]), plane.FromPlaneCoord(points[i + 1]));
            if (edge.RayHit(origin, dir, out t, hit_width))
            {
                return true;
            }
        }
        return false;
    }

    public float CalculateAngle(Vector3 pos, Vector3 from)
        {
            // 57.29578 is 180/π, which turns the result into degrees. pos is taken relative to
            // center, while from is used directly as a direction.
            return 57.29578f *
                   MathUtil.ComputeAngleOnDisc(plane.ToPlaneCoord((pos - center).normalized), plane.ToPlaneCoord(from).normalized);
        }
}

public class BSPTree2D {
    /// <summary>
    /// Each loop is closed by joining its last vertex back to its first through the modulo index.
    /// </summary>
    public BSPTree2D(SimplePolygon polygon) {
        if(polygon.IsOpen()) return;
        plane_ = polygon.Plane;
        List<Edge> edges = new List<Edge>();
        for(int i=0; i<polygon.Segments.GetLoopCount(); ++i) {
            List<Vertex> vertices = polygon.Segments.GetLoop(i).vertices;
            for(int k=0; k<vertices.Count; ++k) {
                edges.Add(new ExtendedEdge(vertices[k], vertices[(k+1) % vertices.Count]));
            }
        }
        root_ = Build(edges);
    }

    public BSPTree2D(List<Vector2> points, PlaneEx plane) {
        plane_ = plane;
        List<Edge> edges = new List<Edge>();
        for (int i=0; i<points.Count; ++i) {
            edges.Add(new Edge(plane.FromPlaneCoord(points[i]), plane.FromPlaneCoord(points[(i+1) % points.Count])));
        }
        root_ = Build(edges);
    }

    /// <summary>
    /// Edges lying on this node's splitter stay in the node unless they shrink to a point. The rest
    /// go to the child subtrees, either whole or split in two, and each child is built recursively
    /// on its own list.
    /// </summary>
    BSPTree2DNode Build(List<Edge> edges) {
        if(edges.Count == 0) {
            return null;
        }
        BSPTree2DNode node = new BSPTree2DNode();
        node.AddCoEdge(edges[0]);
        node.Plane = plane_;
        PlaneEx plane = new PlaneEx(edges[0].p0, edges[0].p1, edges[0].p0 + plane_.Normal);
        List<Edge> positiveEdges = new List<Edge>();
        List<Edge> negativeEdges = new List<Edge>();
        for(int i=1; i< edges.Count; ++i) {
            Edge pl, nl;
            ESplitResult result = plane.SplitEdge(edges[i], node.Coedges, out pl, out nl);
            if(result == ESplitResult.Cross) {
                positiveEdges.Add(pl);
                negativeEdges.Add(nl);
            }
            else if(result == ESplitResult.Positive) {
                positiveEdges.Add(pl);
            }else if(result == ESplitResult.Negative) {
                negativeEdges.Add(nl);
            }else if(result == ESplitResult.Coincidence) {
                if(!edges[i].IsPoint())
                    node.AddCoEdge(edges[i]);
            }
        }
        if(positiveEdges.Count > 0) {
            node.positive = Build(positiveEdges);
        }
        if(negativeEdges.Count > 0) {
            node.negative = Build(negativeEdges);
        }
        return node;
    }

    /// <summary>
    /// An edge counts as inside only when none of its pieces falls in a positive partition.
    /// </summary>
    public bool IsInside(Edge edge) {
        if(root_ == null) return false;
        Partitions partitions = GetPartitions(edge);
        return partitions.positives.Count == 0;
    }

    public bool IsInside(Vector3 pos) {
        if(root_ == null) return false;
        return root_.IsInside(pos);
    }

    public EIntersection HasIntersection(Edge edge)
    {
        if(root_ == null) return EIntersection.None;
        return root_.HasIntersection(edge);
    }

    public Partitions GetPartitions(Edge edge) {
        Partitions partitions = new Partitions();
        if(root_ != null)
            root_.GetPartitions(edge, partitions);
        return partitions;
    }

    public Partitions GetPartitions(SimplePolygon polygon) {
        Partitions result = new Partitions();
        for(int i=0; i<polygon.GetEdgeCount(); ++i)
        {
            Edge line = polygon.GetPureEdge(i);
            result.Join(GetPartitions(line));
        }
        return result;
    }
 
    BSPTree2DNode root_;
    PlaneEx plane_;
}
}
