using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Construction-drawing window (施工图), opened by DrawCADManager.CalCAD with the drawing data of
/// every room. Each floor, roof and wall becomes a PlanDrawingItem row with a line preview;
/// clicking a row shows it in textureMap, and the export button writes the shown drawing to a DXF
/// file through CADExport.
/// </summary>
public class UICalPlanDrawing : UIBase
{
    public RawImage textureMap;
    /// <summary>
    /// List content that holds the rows.
    /// </summary>
    public Transform itemParent;
    public Button exportBtn;

    private const int PreviewSize = 256;
    private const int PreviewMargin = 16;

    /// <summary>
    /// Drawing data and its name by preview texture, so the shown preview tells which drawing to
    /// export.
    /// </summary>
    private Dictionary<Texture, CADDataWallRoofFloor> drawingByTex = new Dictionary<Texture, CADDataWallRoofFloor>();
    private Dictionary<Texture, string> nameByTex = new Dictionary<Texture, string>();

    /// <summary>
    /// data: room point → (outline → drawing data), as DrawCADManager builds it.
    /// </summary>
    public override bool Init(object data)
    {
        var cadData = data as Dictionary<AnalyticGeometry2D.Point, Dictionary<List<Vector3>, CADDataWallRoofFloor>>;
        if (cadData == null)
        {
            return false;
        }
        for (int i = itemParent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(itemParent.GetChild(i).gameObject);
        }
        drawingByTex.Clear();
        nameByTex.Clear();
        textureMap.texture = null;

        int roomIndex = 0;
        foreach (var room in cadData)
        {
            roomIndex++;
            string roomName = CreateHouse.roomsInfos.ContainsKey(room.Key) && !string.IsNullOrEmpty(CreateHouse.roomsInfos[room.Key].roomName)
                ? CreateHouse.roomsInfos[room.Key].roomName : "房间" + roomIndex;
            int wallIndex = 0;
            foreach (CADDataWallRoofFloor drawing in room.Value.Values)
            {
                string name;
                switch (drawing.cADDataType)
                {
                    case CADDataType.Floor:
                        name = roomName + " 地面";
                        break;
                    case CADDataType.Roof:
                        name = roomName + " 顶面";
                        break;
                    default:
                        wallIndex++;
                        name = roomName + " 墙面" + wallIndex;
                        break;
                }
                AddItem(drawing, name);
            }
        }
        return true;
    }

    protected override void Start()
    {
        base.Start();
        exportBtn.onClick.AddListener(ExportShown);
    }

    private void AddItem(CADDataWallRoofFloor drawing, string name)
    {
        Texture2D tex = DrawPreview(drawing);
        drawingByTex.Add(tex, drawing);
        nameByTex.Add(tex, name);

        GameObject go = Singleton<UIManager>.Instance.AddPrefabs(itemParent, "PlanDrawingItem", Vector3.zero);
        PlanDrawingItem item = go.GetComponent<PlanDrawingItem>();
        item.uICalPlanDrawing = this;
        item.rawImage.texture = tex;
        item.nameText.text = name;
        // The first drawing is shown until another row is clicked.
        if (textureMap.texture == null)
        {
            textureMap.texture = tex;
        }
    }

    /// <summary>
    /// Writes the drawing shown in textureMap: outline (a quad gets its dimensions), openings with
    /// their sizes, models and a label, inside CADExport's framed title block. A floor goes
    /// through CADExport.Export, which adds the furniture seen from above; a roof or wall, drawn in
    /// its own plane, through YZExport.
    /// </summary>
    private void ExportShown()
    {
        if (textureMap.texture == null || !drawingByTex.ContainsKey(textureMap.texture))
        {
            return;
        }
        CADDataWallRoofFloor drawing = drawingByTex[textureMap.texture];
        string name = nameByTex[textureMap.texture];
        CADExport cad = Singleton<CADExport>.Instance;

        List<Vector2> outline = Flatten(drawing, drawing.outLinePoints);
        if (outline.Count == 4)
        {
            cad.GetFace(ToXZ(outline[0]), ToXZ(outline[1]), ToXZ(outline[2]), ToXZ(outline[3]));
        }
        else
        {
            AddEdges(cad, outline);
        }
        foreach (List<Vector3> hole in drawing.holdsPoints)
        {
            List<Vector2> h = Flatten(drawing, hole);
            if (h.Count == 4)
            {
                cad.GetFaceR(ToXZ(h[0]), ToXZ(h[1]), ToXZ(h[2]), ToXZ(h[3]));
            }
            AddEdges(cad, h);
            if (h.Count > 0)
            {
                Rect r = BoundsOf(h);
                cad.CreateModelLineRR(ToXZ(r.center), ToXZ(new Vector2(r.xMax + 0.3f, r.yMax + 0.3f)),
                    Mathf.RoundToInt(r.width * 1000) + "x" + Mathf.RoundToInt(r.height * 1000));
            }
        }
        foreach (CADModelData model in drawing.modelData)
        {
            List<Vector2> m = Flatten(drawing, model.outLinePoints);
            for (int i = 0; i + 3 < m.Count; i += 4)
            {
                cad.GetFaceNew(ToXZ(m[i]), ToXZ(m[i + 1]), ToXZ(m[i + 2]), ToXZ(m[i + 3]));
            }
        }

        Rect bounds = BoundsOf(outline);
        cad.CreateModelLine(ToXZ(new Vector2(bounds.xMin, bounds.yMax)), new netDxf.Vector2(0.5, 0.5), name);
        // The drawing area of the frame runs from cenX-15 to cenX+17, so its middle is cenX+1.
        CADExport.cenX = bounds.center.x - 1;
        CADExport.cenY = bounds.center.y;
        CADExport.cadlIDs.Clear();
        CADExport.cadNames.Clear();
        CADExport.cadlIDs.Add("图名");
        CADExport.cadNames.Add(name);
        CADExport.cadlIDs.Add("尺寸");
        CADExport.cadNames.Add(Mathf.RoundToInt(bounds.width * 1000) + "x" + Mathf.RoundToInt(bounds.height * 1000));

        if (drawing.cADDataType == CADDataType.Floor)
        {
            cad.Export();
        }
        else
        {
            cad.yzentityObj.AddRange(cad.entityObj);
            cad.entityObj.Clear();
            cad.YZExport();
        }
        // The title rows belong to this drawing only: a plan exported later gets none of them.
        CADExport.cadlIDs.Clear();
        CADExport.cadNames.Clear();
    }

    private static void AddEdges(CADExport cad, List<Vector2> points)
    {
        for (int i = 0; i < points.Count; i++)
        {
            cad.GetFaceRR(ToXZ(points[i]), ToXZ(points[(i + 1) % points.Count]));
        }
    }

    /// <summary>
    /// CADExport draws x and z of what it gets.
    /// </summary>
    private static Vector3 ToXZ(Vector2 p)
    {
        return new Vector3(p.x, 0, p.y);
    }

    /// <summary>
    /// Points of a drawing in its own plane: floor and roof seen from above (x, z); a wall seen
    /// from the front (distance along the wall, height).
    /// </summary>
    private static List<Vector2> Flatten(CADDataWallRoofFloor drawing, List<Vector3> points)
    {
        List<Vector2> result = new List<Vector2>();
        if (drawing.cADDataType != CADDataType.Wall)
        {
            foreach (Vector3 p in points)
            {
                result.Add(new Vector2(p.x, p.z));
            }
            return result;
        }
        // The wall runs along the longest horizontal span of its outline.
        List<Vector3> outline = drawing.outLinePoints;
        Vector2 origin = Vector2.zero;
        Vector2 dir = Vector2.right;
        float longest = 0;
        for (int i = 0; i < outline.Count; i++)
        {
            for (int j = i + 1; j < outline.Count; j++)
            {
                Vector2 d = new Vector2(outline[j].x - outline[i].x, outline[j].z - outline[i].z);
                if (d.magnitude > longest)
                {
                    longest = d.magnitude;
                    origin = new Vector2(outline[i].x, outline[i].z);
                    dir = d.normalized;
                }
            }
        }
        foreach (Vector3 p in points)
        {
            result.Add(new Vector2(Vector2.Dot(new Vector2(p.x, p.z) - origin, dir), p.y));
        }
        return result;
    }

    private static Rect BoundsOf(List<Vector2> points)
    {
        if (points.Count == 0)
        {
            return new Rect();
        }
        Vector2 min = points[0];
        Vector2 max = points[0];
        foreach (Vector2 p in points)
        {
            min = Vector2.Min(min, p);
            max = Vector2.Max(max, p);
        }
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }

    /// <summary>
    /// Black outline and blue openings on white, fitted into the preview square.
    /// </summary>
    private static Texture2D DrawPreview(CADDataWallRoofFloor drawing)
    {
        List<Vector2> outline = Flatten(drawing, drawing.outLinePoints);
        Rect bounds = BoundsOf(outline);
        float scale = (PreviewSize - 2 * PreviewMargin) / Mathf.Max(bounds.width, bounds.height, 0.001f);
        Vector2 offset = new Vector2(PreviewSize - bounds.width * scale, PreviewSize - bounds.height * scale) / 2;

        Texture2D tex = new Texture2D(PreviewSize, PreviewSize);
        Color[] white = new Color[PreviewSize * PreviewSize];
        for (int i = 0; i < white.Length; i++)
        {
            white[i] = Color.white;
        }
        tex.SetPixels(white);
        DrawPolygon(tex, outline, bounds.min, scale, offset, Color.black);
        foreach (List<Vector3> hole in drawing.holdsPoints)
        {
            DrawPolygon(tex, Flatten(drawing, hole), bounds.min, scale, offset, Color.blue);
        }
        tex.Apply();
        return tex;
    }

    private static void DrawPolygon(Texture2D tex, List<Vector2> points, Vector2 min, float scale, Vector2 offset, Color color)
    {
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 a = (points[i] - min) * scale + offset;
            Vector2 b = (points[(i + 1) % points.Count] - min) * scale + offset;
            int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Max(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y))));
            for (int s = 0; s <= steps; s++)
            {
                Vector2 p = Vector2.Lerp(a, b, (float)s / steps);
                int x = Mathf.Clamp(Mathf.RoundToInt(p.x), 0, PreviewSize - 1);
                int y = Mathf.Clamp(Mathf.RoundToInt(p.y), 0, PreviewSize - 1);
                tex.SetPixel(x, y, color);
            }
        }
    }
}
