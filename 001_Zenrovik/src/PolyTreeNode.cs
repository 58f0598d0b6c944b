/*
 * Builds a containment tree of closed polygons. The root has no polygon, and each child's polygon
 * lies inside its parent's. ReLoadAllPoly closes every region ring and rebuilds the tree through
 * Insert calls. RecalcHoles then fills holesHash on each node by asking the EditRegion which
 * outline region the node's direct children touch.
 */
using System.Collections.Generic;
using System.Linq;
using AnalyticGeometry2D;
public class PolyTreeNode
{
    public List<AnalyticGeometry2D.Point> poly;
    public List<PolyTreeNode> childs = new List<PolyTreeNode>();
    /// <summary>
    /// Kept in the same order as childs and holds each child's polygon, so both lists can be
    /// removed from with the same index.
    /// </summary>
    private List<List<AnalyticGeometry2D.Point>> tempHoles = new List<List<AnalyticGeometry2D.Point>>(5);
    /// <summary>
    /// The keys are point sets. A HashSet key compares by reference, so duplicate sets are found
    /// with SetEquals rather than by lookup.
    /// </summary>
    public Dictionary<HashSet<AnalyticGeometry2D.Point>, List<AnalyticGeometry2D.Point>> holesHash = new Dictionary<HashSet<AnalyticGeometry2D.Point>, List<AnalyticGeometry2D.Point>>();

    public PolyTreeNode() { }

    public PolyTreeNode(List<AnalyticGeometry2D.Point> poly)
    {
        this.poly = poly;
    }

    public PolyTreeNode(List<UnityEngine.Vector2> _poly)
    {
        poly = new List<AnalyticGeometry2D.Point>();
        for (int i = 0; i < _poly.Count; i++)
        {
            poly.Add(new EdPoint(_poly[i].x, _poly[i].y));
        }
    }

    public void ReLoadAllPoly(EditRegion region)
    {
        for(int i = 0; i < region.regions.Count; i ++)
        {
            // A ring whose last point differs from its first gets the first point appended, so
            // every polygon is closed before it is inserted.
            if (region.regions[i][0] != region.regions[i][region.regions[i].Count - 1]) 
                region.regions[i].Add(region.regions[i][0]);
        }
        Clear();
        for(int i = 0; i < region.regions.Count; i ++)
        {
            Insert(region.regions[i]);
        }
        RecalcHoles(this ,region);
    }


    /// <summary>
    /// Returns false only when this node has a polygon that does not contain _poly; the root has no
    /// polygon and accepts any. The polygon goes to the first child that accepts it. Otherwise it
    /// becomes a new child here, and earlier siblings that it contains move under it.
    /// </summary>
    public bool Insert(List<AnalyticGeometry2D.Point> _poly)
    {
        if ((poly != null) && (poly.Count != 0)) 
        {
            if (!Polygon.Contains(poly, _poly))
            {
                return false;
            }
        }
        if (childs.Count == 0)
        {
            childs.Add(new PolyTreeNode(_poly));
            tempHoles.Add(_poly);
            return true;
        }
        else
        {
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i].Insert(_poly))
                    return true;
            }

            childs.Add(new PolyTreeNode(_poly));
            tempHoles.Add(_poly);
            PolyTreeNode temp = childs[childs.Count - 1];
            List<int> removeIndex = new List<int>(5);
            for (int i = 0; i < childs.Count - 1; i++)
            {
                if (childs[i].poly == null) continue;

                if (Polygon.Contains(_poly, childs[i].poly))
                {
                    temp.childs.Add(childs[i]);
                    temp.tempHoles.Add(childs[i].poly);
                    removeIndex.Add(i);
                }
            }
            // Removing from the highest index down keeps the lower saved indices valid. For
            // example, indices 0 and 2 remove 2 first and then 0.
            for (int i = removeIndex.Count - 1; i > -1; i--)
            {
                childs.RemoveAt(removeIndex[i]);
                tempHoles.RemoveAt(removeIndex[i]);
            }
        }
        return true;
    }

    static void RecalcHoles(PolyTreeNode treeNode, EditRegion region) 
    {
        for (int i = 0; i < treeNode.tempHoles.Count; i++)
        {
            for (int j = 0; j < treeNode.tempHoles[i].Count; j++)
            {
                // For each child polygon, the first point that yields a region not yet recorded
                // adds that region and ends the scan of that polygon. Points with no region, or
                // with a region already recorded, are skipped.
                ClassDef.HashAndList<Point> hashAndList = region.CheckInOutlineRegion(treeNode.tempHoles[i][j]);
                
                if (hashAndList != null)
                {
                    bool tempFlag = true;
                    foreach (var v in treeNode.holesHash)
                    {
                        if (v.Key.SetEquals(hashAndList.hashTable))
                            tempFlag = false;
                    }
                    if (tempFlag)
                    {
                        treeNode.holesHash.Add(hashAndList.hashTable, hashAndList.list);
                        break;
                    }
                }
            }   
        }

        for (int i = 0; i < treeNode.childs.Count; i++)
        {
            RecalcHoles(treeNode.childs[i], region);
        }
    }


    public void Clear() 
    {
        if (poly != null)
            poly = null;
        if (tempHoles != null)
            tempHoles.Clear();
        if (holesHash != null)
            holesHash.Clear();
        if (childs != null)
        {
            for (int i = 0; i < childs.Count; i++)
            {
                childs[i].Clear();
            }
            childs.Clear();
        }
    }

    /// <summary>
    /// Lists compare by reference here, so two nodes are equal only when they share the same poly
    /// list and the same childs list. GetHashCode follows the same rule.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is PolyTreeNode node &&
               EqualityComparer<List<AnalyticGeometry2D.Point>>.Default.Equals(poly, node.poly) &&
               EqualityComparer<List<PolyTreeNode>>.Default.Equals(childs, node.childs);
    }

    public override int GetHashCode()
    {
        return ((unchecked(-182853021 * -1521134295) + EqualityComparer<List<AnalyticGeometry2D.Point>>.Default.GetHashCode(poly)) * -1521134295) + EqualityComparer<List<PolyTreeNode>>.Default.GetHashCode(childs);
    }
}
