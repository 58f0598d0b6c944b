/*
 * Builds DXF drawings from the scene with the netDxf library and saves them to a path the user
 * picks in a save dialog. Each point is projected onto the XZ plane by keeping x and z and
 * dropping height, which gives a top view. Export reads every object tagged "model" and adds pairs
 * of edge lines. Both export methods then add an outer frame, an inner frame, a vertical divider
 * and one title row per entry in the static cadlIDs/cadNames lists. After saving, both clear the
 * entity lists they wrote and zero cenX and cenY. The public helpers between exports add their
 * lines, dimensions and labels to entityObj, which Export writes out.
 */
using netDxf;
using netDxf.Entities;
using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Utils;
using UnityEngine;

public class CADExport : Singleton<CADExport>
{
    /// <summary>
    /// Holds parallel lists of IDs and names; DrawHengXian takes its row count from cadID.
    /// </summary>
    public class CADInfo
    {
        public List<string> cadID = new List<string>();
        public List<string> cadName = new List<string>();

        /// <summary>
        /// The constructor keeps the lists it is given and drops the empty ones from the field
        /// initialisers, so later changes to the caller's lists show up here too.
        /// </summary>
        public CADInfo(List<string> id, List<string> name)
        {
            cadID = id;
            cadName = name;
        }
    }

    /// <summary>
    /// Each inner list is one rectangle of four lines from GetJuXing; Export fills this list and
    /// YZExport fills yzentityObjs.
    /// </summary>
    List<List<EntityObject>> entityObjs = new List<List<EntityObject>>();
    List<List<EntityObject>> yzentityObjs = new List<List<EntityObject>>();
    /// <summary>
    /// Flat list of single entities that Export writes; the public helper methods in this class add
    /// to it, and only Export clears it.
    /// </summary>
    public List<EntityObject> entityObj = new List<EntityObject>();
    public List<EntityObject> yzentityObj = new List<EntityObject>();
    /// <summary>
    /// Scratch point list; each model in Export replaces it with that model's own result.
    /// </summary>
    List<Vector3> modelV3 = new List<Vector3>();
    public static List<string> cadlIDs = new List<string>();
    public static List<string> cadNames = new List<string>();
    /// <summary>
    /// Frame centre in drawing units; the frame spans cenX-15 to cenX+25 and cenY-20 to cenY+20,
    /// and both values are zeroed after every save.
    /// </summary>
    public static float cenX;
    public static float cenY;

    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Writes only the frame, the divider and the title rows, together with anything already in
    /// yzentityObj; the helper methods in this class never add to yzentityObj.
    /// </summary>
    public void YZExport()
    {
        // With cenX = cenY = 0 this gives x -15 to 25 and y -20 to 20, a 40 by 40 outer frame; the
        // inner frame is inset by 0.5 on every side.
        var zuo = cenX - 15;
        var you = cenX + 25;
        var xia = cenY - 20;
        var shang = cenY + 20;
        // Rows start 0.5 above the frame's lower edge, at y = -19.5 when cenY is 0, and fill the
        // strip between the divider at cenX+17 and the inner right edge at cenX+24.5.
        DrawHengXian(new CADInfo(cadlIDs, cadNames), xia + 0.5, you - 0.5, cenX + 17, yzentityObj);
        yzentityObjs.Add(GetJuXing(zuo, you, cenY - 20, cenY + 20, AciColor.Default));
        yzentityObjs.Add(GetJuXing(zuo + 0.5f, you - 0.5f, cenY - 20 + 0.5f, cenY + 20 - 0.5f, AciColor.Blue));
        // Vertical divider from the inner frame's bottom edge to its top edge, at the same x as
        // the left end of the title rows.
        var line1 = new netDxf.Entities.Line(new netDxf.Vector2(cenX + 17, cenY - 20 + 0.5f), new netDxf.Vector2(cenX + 17, cenY + 20 - 0.5f));
        line1.Color = AciColor.Blue;
        yzentityObj.Add(line1);

        // A cancelled save dialog gives an empty path, which Save refuses without a success tip.
        string strPath = SFB.StandaloneFileBrowser.SaveFilePanel("导出CAD", "", "", new[] { new SFB.ExtensionFilter("", new string[] { "dxf" }) });
        DxfDocument dxf1 = new DxfDocument();
        foreach (List<EntityObject> item in yzentityObjs)
        {
            dxf1.AddEntity(item);
        }
        // The rectangles are added before the single entities, so they come first in the document.
        dxf1.AddEntity(yzentityObj);
        bool saved = dxf1.Save(strPath);
        Debug.LogError(saved);
        // Clearing after the save stops the next export from drawing these entities a second time.
        yzentityObjs.Clear();
        yzentityObj.Clear();
        cenX = 0;
        cenY = 0;
        if (saved)
            CommonUtils.SetTips(true, "导出成功");
    }

    /// <summary>
    /// For each tagged model it takes a list of points, maps them to world space and draws lines
    /// from them, then adds the frame and title rows and saves.
    /// </summary>
    public void Export()
    {
        modelV3.Clear();
        GameObject[] models = GameObject.FindGameObjectsWithTag("model");
        for (int j = 0; j < models.Length; j++)
        {
            // CalModelData is asked for the model's data along Vector3.up; its result replaces
            // modelV3 for this model.
            modelV3 = Singleton<ModelTopDataCAD>.Instance.CalModelData(models[j], Vector3.up);
            // The window moves one point at a time, so windows overlap: 8 points give calls for i
            // = 0 to 4, and fewer than 4 points give none.
            for (int i = 0; i + 3 < modelV3.Count; i++)
            {

                // Points are converted from the model's local space to world space before the XZ
                // projection.
                GetFaceNew(models[j].transform.TransformPoint(modelV3[i]),
                    models[j].transform.TransformPoint(modelV3[i + 1]),
                    models[j].transform.TransformPoint(modelV3[i + 2]),
                    models[j].transform.TransformPoint(modelV3[i + 3]));
            }
        }

        var zuo = cenX - 15;
        var you = cenX + 25;
        var xia = cenY - 20;
        var shang = cenY + 20;
        DrawHengXian(new CADInfo(cadlIDs, cadNames), xia + 0.5, you - 0.5, cenX + 17, entityObj);
        entityObjs.Add(GetJuXing(zuo, you, cenY - 20, cenY + 20, AciColor.Default));
        entityObjs.Add(GetJuXing(zuo + 0.5f, you - 0.5f, cenY - 20 + 0.5f, cenY + 20 - 0.5f, AciColor.Blue));

        var line1 = new netDxf.Entities.Line(new netDxf.Vector2(cenX + 17, cenY - 20 + 0.5f), new netDxf.Vector2(cenX + 17, cenY + 20 - 0.5f));
        line1.Color = AciColor.Blue;
        entityObj.Add(line1);

        string strPath = SFB.StandaloneFileBrowser.SaveFilePanel("导出CAD", "", "", new[] { new SFB.ExtensionFilter("", new string[] { "dxf" }) });
        DxfDocument dxf = new DxfDocument();
        foreach (List<EntityObject> item in entityObjs)
        {
            dxf.AddEntity(item);
        }
        dxf.AddEntity(entityObj);
        bool saved = dxf.Save(strPath);
        Debug.LogError(saved);
        entityObjs.Clear();
        entityObj.Clear();
        cenX = 0;
        cenY = 0;
        if (saved)
            CommonUtils.SetTips(true, "导出成功");
    }
    /// <summary>
    /// Draws a closed quad: four dimension annotations, one per edge in order p1→p2→p3→p4→p1, plus
    /// a filled Face3d.
    /// </summary>
    public void GetFace(Vector3 v3p1, Vector3 v3p2, Vector3 v3p3, Vector3 v3p4)
    {
        var p1 = new netDxf.Vector2(v3p1.x, v3p1.z);
        var p2 = new netDxf.Vector2(v3p2.x, v3p2.z);
        var p3 = new netDxf.Vector2(v3p3.x, v3p3.z);
        var p4 = new netDxf.Vector2(v3p4.x, v3p4.z);
        CreateDLine(p1, p2);
        CreateDLine(p2, p3);
        CreateDLine(p3, p4);
        CreateDLine(p4, p1);
        var face1 = new Face3d(p1, p2, p3, p4);
        entityObj.Add(face1);
    }
    public void GetFaceR(Vector3 v3p1, Vector3 v3p2, Vector3 v3p3, Vector3 v3p4)
    {
        var p1 = new netDxf.Vector2(v3p1.x, v3p1.z);
        var p2 = new netDxf.Vector2(v3p2.x, v3p2.z);
        var p3 = new netDxf.Vector2(v3p3.x, v3p3.z);
        var p4 = new netDxf.Vector2(v3p4.x, v3p4.z);

        netDxf.Vector2[] v2 = new netDxf.Vector2[] { p1, p2, p3, p4 };

        var face1 = new Face3d(p1, p2, p3, p4);
        entityObj.Add(face1);
    }
    /// <summary>
    /// Draws only two of the quad's edges, p1–p2 and p3–p4, as plain lines; no face or dimensions
    /// are added.
    /// </summary>
    public void GetFaceNew(Vector3 v3p1, Vector3 v3p2, Vector3 v3p3, Vector3 v3p4)
    {
        var p1 = new netDxf.Vector2(v3p1.x, v3p1.z);
        var p2 = new netDxf.Vector2(v3p2.x, v3p2.z);
        var p3 = new netDxf.Vector2(v3p3.x, v3p3.z);
        var p4 = new netDxf.Vector2(v3p4.x, v3p4.z);

        var line1 = new netDxf.Entities.Line(p1, p2);
        var line2 = new netDxf.Entities.Line(p3, p4);
        entityObj.Add(line1);
        entityObj.Add(line2);
    }
    /// <summary>
    /// Adds a single line between the two points, projected onto XZ.
    /// </summary>
    public void GetFaceRR(Vector3 v3p1, Vector3 v3p2)
    {
        var p2 = new netDxf.Vector2(v3p1.x, v3p1.z);
        var p1 = new netDxf.Vector2(v3p2.x, v3p2.z);

        var line1 = new netDxf.Entities.Line(p2, p1);
        entityObj.Add(line1);
    }


    /// <summary>
    /// 获取矩形轮廓
    /// </summary>
    /// <param name="x1"></param>
    /// <param name="x2"></param>
    /// <param name="y1"></param>
    /// <param name="y2"></param>
    private List<EntityObject> GetJuXing(float x1, float x2, float y1, float y2, AciColor aciColor = null)
    {
        // Corners go counter-clockwise from (x1, y1), so the four lines form the closed outline
        // bottom, right, top, left.
        var KJuXing_0 = new netDxf.Vector2(x1, y1);
        var KJuXing_1 = new netDxf.Vector2(x2, y1);
        var KJuXing_2 = new netDxf.Vector2(x2, y2);
        var KJuXing_3 = new netDxf.Vector2(x1, y2);
        List<EntityObject> entityObjs = new List<EntityObject>();
        var line1 = new Line(KJuXing_0, KJuXing_1);
        var line2 = new Line(KJuXing_1, KJuXing_2);
        var line3 = new Line(KJuXing_2, KJuXing_3);
        var line4 = new Line(KJuXing_3, KJuXing_0);
        entityObjs.Add(line1);
        entityObjs.Add(line2);
        entityObjs.Add(line3);
        entityObjs.Add(line4);
        // Every line in the rectangle gets the same colour, including the default null when no
        // colour is passed.
        foreach (var item in entityObjs)
        {
            item.Color = aciColor;
        }
        return entityObjs;
    }


    /// <summary>
    /// Adds one title row per ID, stacked upward from di. Each row has a horizontal line, a short
    /// vertical tick and two text labels. The row count comes from cADInfo.cadID, while the text is
    /// read from the static cadNames and cadlIDs; the callers here pass those same lists.
    /// </summary>
    private void DrawHengXian(CADExport.CADInfo cADInfo, double di, double zuo, double chang, List<EntityObject> into)
    {
        for (int i = 0; i < cADInfo.cadID.Count; i++)
        {
            // With di = -19.5 and chang = 17, the row's top line runs at y = -18.3 from x = 24.5
            // to 17. The tick stands at x = 19, the ID is drawn at x = 17.2, the name at x = 19.2,
            // and both sit at y = -18.9 with height 0.3.
            var line1 = new netDxf.Entities.Line(new netDxf.Vector2(zuo, di + 1.2), new netDxf.Vector2(chang, di + 1.2));
            var line2 = new netDxf.Entities.Line(new netDxf.Vector2(chang + 2, di), new netDxf.Vector2(chang + 2, di + 1.2));
            var txt = new netDxf.Entities.Text(cadNames[i], new netDxf.Vector2(chang + 2.2, di + 0.6), 0.3);
            var txt1 = new netDxf.Entities.Text(cadlIDs[i], new netDxf.Vector2(chang + 0.2, di + 0.6), 0.3);
            line1.Color = netDxf.AciColor.Blue;
            line2.Color = netDxf.AciColor.Blue;
            into.Add(line1);
            into.Add(line2);
            into.Add(txt);
            into.Add(txt1);
            // Each row is 1.2 high, so the next row starts on the top line of the one before.
            di = di + 1.2;
        }
    }
    /// <summary>
    /// 汉字转ASCII
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string String2Unicode(string source)
    {
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(source);
        var stringBuilder = new System.Text.StringBuilder();
        for (var i = 0; i < bytes.Length; i += 2)
        {
            // The second byte of the pair is the high byte, so it is printed first.
            stringBuilder.AppendFormat("\\u{0}{1}", bytes[i + 1].ToString("x").PadLeft(2, '0'),
                bytes[i].ToString("x").PadLeft(2, '0'));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// ASCII转汉字
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string Unicode2String(string source)
    {
        return new System.Text.RegularExpressions.Regex(@"\\u([0-9A-F]{4})", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled)
            .Replace(source, x => string.Empty + System.Convert.ToChar(System.Convert.ToUInt16(x.Result("$1"), 16)));
    }

    /// <summary>
    /// CAD Add Size
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    private void CreateDLine(netDxf.Vector2 p1, netDxf.Vector2 p2)
    {

        // Adds a green linear dimension 0.3 from the edge. Edges with exactly equal X are treated
        // as vertical and use 270 or 90 degrees, with the higher point passed first. Every other
        // edge uses 180 or 0 degrees, with the point of larger X passed first.
        if (p1.X == p2.X)
        {
            if (p1.Y > p2.Y)
            {
                var line1 = new LinearDimension(p1, p2, 0.3, 270);
                line1.Color = netDxf.AciColor.Green;
                entityObj.Add(line1);
            }
            else
            {
                var line1 = new LinearDimension(p2, p1, 0.3, 90);
                line1.Color = netDxf.AciColor.Green;
                entityObj.Add(line1);
            }

        }
        else
        {
            if (p1.X > p2.X)
            {
                var line1 = new LinearDimension(p1, p2, 0.3, 180);
                line1.Color = netDxf.AciColor.Green;
                entityObj.Add(line1);
            }
            else
            {
                var line1 = new LinearDimension(p2, p1, 0.3, 0);
                line1.Color = netDxf.AciColor.Green;
                entityObj.Add(line1);
            }
        }
    }

    /// <summary>
    /// CAD Add Model
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="offset"></param>
    public void CreateModelLine(Vector3 p1, netDxf.Vector2 offset, string context)
    {
        // Draws a yellow leader with a label. For p1 = (1, _, 2) and offset (0.5, 0.5), the leader
        // runs from (1, 2) to (1.5, 2.5), a 0.4-long tail continues to (1.9, 2.5), and text of
        // height 0.2 starts at (1.5, 2.6).
        var line1 = new netDxf.Entities.Line(new netDxf.Vector2(p1.x, p1.z), new netDxf.Vector2(p1.x + offset.X, p1.z + offset.Y));
        var line2 = new netDxf.Entities.Line(new netDxf.Vector2(p1.x + offset.X, p1.z + offset.Y), new netDxf.Vector2(p1.x + offset.X + 0.4, p1.z + offset.Y));
        line1.Color = netDxf.AciColor.Yellow;
        line2.Color = netDxf.AciColor.Yellow;
        var txt = new netDxf.Entities.Text(context, new netDxf.Vector2(p1.x + offset.X, p1.z + offset.Y + 0.1), 0.2);
        entityObj.Add(line1);
        entityObj.Add(line2);
        entityObj.Add(txt);
    }

    /// <summary>
    /// Draws a yellow line between the two points and places the label 0.2 to the right of and 0.1
    /// above its end point p2.
    /// </summary>
    public void CreateModelLineRR(Vector3 p1, Vector3 p2, string context)
    {
        var line1 = new netDxf.Entities.Line(new netDxf.Vector2(p1.x, p1.z), new netDxf.Vector2(p2.x, p2.z));
        line1.Color = netDxf.AciColor.Yellow;
        var txt = new netDxf.Entities.Text(context, new netDxf.Vector2(p2.x + 0.2, p2.z + 0.1), 0.2);
        entityObj.Add(line1);
        entityObj.Add(txt);
    }
}
