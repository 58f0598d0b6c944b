/*
 * A selectable plane of an EditRegion, built on SelecteUtil. Selecting it unselects all others and
 * tints its emission, and selecting it again toggles it off. Unselecting clears the emission and
 * closes the CommOneTips window, and Delete only unselects. CreateBoda adds an offset copy of
 * outPoly as bodaLine edges. YaoXian adds a rectangular band of yaoLine edges. Each adds its edges
 * one by one and then rebuilds the poly tree and the entity once.
 */
using AnalyticGeometry2D;
using LibTessDotNet;
using System.Collections.Generic;
using UnityEngine;
public class PlaneEditor : SelecteUtil
{
    public EditRegion editRegion;
    public Material[] origMats;
    public List<Point> outPoly;
    public List<List<Point>> holes;

    void CreateUI()
    {
        Vector2 uiPos = ShareFunction.TurnToUGUI(Input.mousePosition) + new Vector3(180, -40, 0);//候选界面的坐标
    }
    void CreateBoda()
    {
        this.UnSelecte();
        // Sets the winding so the area is non-negative, so the -0.1 offset is applied to an
        // outline with the same orientation however it was drawn.
        if (Polygon.Area(outPoly) < 0)
        {
            outPoly.Reverse();
        }
        var mkl = Polygon.PolygonOffset(outPoly, -0.1f);
        List<EdPoint> edPoints = new List<EdPoint>();
        for (int i = 0; i < mkl.Length; i++)
        {
            edPoints.Add(new EdPoint(mkl[i]));
        }
        Wujiao(outPoly, edPoints);
    }
    void YouJiao(List<Point> outPoly, List<EdPoint> edPoints)
    {
    }
    void Wujiao(List<Point> outPoly, List<EdPoint> edPoints)
    {
        // Runs only when the offset keeps one point per corner. The outline is closed (its last
        // point is its first), so linking consecutive points closes the ring.
        if (outPoly.Count == edPoints.Count)
        {
            List<EdEdge> edEdgeBoDas = new List<EdEdge>(edPoints.Count * 2);
            for (int i = 0; i < edPoints.Count - 1; i++)
            {
                edEdgeBoDas.Add(new EdEdge(edPoints[i], edPoints[i + 1], EnumList.EdgeType.bodaLine));
            }
            for (int i = 0; i < edEdgeBoDas.Count; i++)
            {
                // Each edge is added with its own region recalculation; the tree and entity are
                // rebuilt once, after the whole set.
                var m_bool = editRegion.AddNonCrossEdgeAndCalcRegion(edEdgeBoDas[i]);
            }
            editRegion.ReBuildPolyTree();
            editRegion.ReEntity();
        }
    }
    void YaoXian()
    {
        Rect rect = editRegion.Rect();
        // A band from 1.10 to 1.20 above the region's bottom, inset 0.005 on both sides. Example:
        // xMin 0, xMax 4, yMin 0 give corners (0.005,1.1), (3.995,1.1), (3.995,1.2), (0.005,1.2),
        // joined d→a to close the loop.
        float ya = rect.yMin + 1.10f;
        float yb = rect.yMin + 1.20f;
        var a = new EdPoint(rect.xMin + 0.005f, ya);
        var b = new EdPoint(rect.xMax - 0.005f, ya);
        var c = new EdPoint(rect.xMax - 0.005f, yb);
        var d = new EdPoint(rect.xMin + 0.005f, yb);
        var ls = new List<EdEdge> { new EdEdge(a, b,EnumList.EdgeType.yaoLine), new EdEdge(b, c, EnumList.EdgeType.yaoLine), new EdEdge(c, d, EnumList.EdgeType.yaoLine), new EdEdge(d, a, EnumList.EdgeType.yaoLine) };
        for (int i = 0; i < ls.Count; i++)
        {
            var m_bool = editRegion.AddNonCrossEdgeAndCalcRegion(ls[i]);
        }
        editRegion.ReBuildPolyTree();
        editRegion.ReEntity();
    }
    public void DelUI()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.CommOneTips);
    }

    public override void Selecte()
    {
        // A second selection toggles the plane off instead of reselecting it.
        if (selectedObjs.Contains(this))
        {
            this.UnSelecte();
            return;
        }
        // Everything else is cleared before base.Selecte, so this plane ends up the only
        // selection.
        UnSelecteAll();
        base.Selecte();
        CreateUI();
        // Renderer.material gives this renderer its own material copy, so the tint affects only
        // this plane.
        GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0.3920847f, 0.5115405f, 0.7205882f));
    }

    public override void UnSelecte()
    {
        base.UnSelecte();
        GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0, 0, 0));
        DelUI();
    }

    public override void Delete()
    {
        UnSelecte();
    }
}
