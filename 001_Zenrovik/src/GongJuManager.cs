/*
 * Binds the tool bar's export buttons and hides the tool panel at start. Start looks through this
 * object's direct children and handles one named "tool" by hiding toolPanel and loading JSON data
 * through Extrafunctions. It then wires three exports: drawings through DWManager and the UITuZhi
 * window, CAD through CADExport, and a spreadsheet through BuildAsset. ExportCad builds a netDxf
 * document of two nested rectangles and a title text, then saves it to a path chosen in a save
 * dialog.
 */
using netDxf;
using netDxf.Entities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Text = netDxf.Entities.Text;
using Vector2 = netDxf.Vector2;

public class GongJuManager : MonoBehaviour
{

    public GameObject toolPanel;
    //入口
    public Button huxingBtn;
    public Button linmotuBtn;

    // 底部 并且状态置灰
    public Button cadBtn;
    public Button exportBut;
    public Button exportExcelBut;
    public Button exportCadBtn;

    private void Start()
    {
        int _count = this.transform.childCount;
        // childCount is read once, and only a child named exactly "tool" is acted on; every other
        // name falls through the switch.
        for (int i = 0; i < _count; i++)
        {
            GameObject child = this.transform.GetChild(i).gameObject;
            AddCompent(child);
        }
        exportBut.onClick.AddListener(() =>
        {
            OnClickExportDrawings();
        });
        exportCadBtn.onClick.AddListener(() =>
        {
            Singleton<CADExport>.Instance.Export();
        });
        exportExcelBut.onClick.AddListener(() =>
        {
            BuildAsset.ExportXlsxFile();
        });
    }
    void AddCompent(GameObject obj)
    {
        string _name = obj.name;
        switch (_name)
        {
            case "tool":
                UITool(obj);
                break;
        }
    }

    private void UITool(GameObject obj)
    {
        toolPanel.SetActive(false);
        Extrafunctions.instance.GetJosnData();
    }

    /// <summary>
    /// 导出图纸
    /// </summary>
    private void OnClickExportDrawings()
    {
        Singleton<DWManager>.Instance.UI_Visible(true);
        // The top CAD picture from TuZhi becomes the data argument of the window that opens next.
        UICeramicTilePlansData m_data = new UICeramicTilePlansData(TuZhi.CreatTopCADPic());
        CommInter.OnOpenWindow(EnumList.PanelName.UITuZhi, m_data);
    }

    private void ExportCad()
    {
        SFB.ExtensionFilter[] extensionList = new[]
        {
            new SFB.ExtensionFilter("",new[] {"dxf"}),
        };
        // The dialog offers a single dxf filter, and the returned path is where the document is
        // saved.
        string path = SFB.StandaloneFileBrowser.SaveFilePanel("导出CAD", "", "", extensionList);
        // create new document, by default it will create an AutoCad2000 binary dxf

        DxfDocument dxf = new DxfDocument();

        Text text = new Text("综合天花图", new Vector2(10, 30), 20.0);

        MeshEdge mesh = new MeshEdge(0, 10);

        // dx：构建测试用例数据
        entityObj.Add(GetJuXing(0, 18, 0, 12, netDxf.AciColor.Default));
        // The second rectangle is inset 0.5 on every side of the first, so 0–18 by 0–12 becomes
        // 0.5–17.5 by 0.5–11.5, drawn in blue inside the default-coloured outline.
        entityObj.Add(GetJuXing(0.5f, 17.5f, 0.5f, 11.5f, netDxf.AciColor.Blue));

        // Each rectangle list held in the field is added to the document entity by entity.
        foreach (var item in entityObj)
        {
            // add your entities here
            dxf.AddEntity(item);
        }
        dxf.AddEntity(text);

        // save to file, the extension defines the DXF version/encoding to use, use "ascDxf" to use the ASCII DXF version
        if (path.Length > 0)
            CommonUtils.SetTips(true, "导出成功");
        Debug.Log(dxf.Save(path));
    }

    // dx：画线
    List<List<EntityObject>> entityObj = new List<List<EntityObject>>();
    /// <summary>
    /// dx:构建矩形
    /// </summary>
    private List<EntityObject> GetJuXing(float x1, float x2, float y1, float y2,AciColor aciColor = null)
    {
        // x1/x2 and y1/y2 are the rectangle's opposite edges; the corners go (x1,y1), (x2,y1),
        // (x2,y2), (x1,y2), so the four sides join end to start and close the loop.
        Vector2 v1 = new Vector2(x1, y1);
        Vector2 v2 = new Vector2(x2, y1);
        Vector2 v3 = new Vector2(x2, y2);
        Vector2 v4 = new Vector2(x1, y2);
        List<EntityObject> entityObj = new List<EntityObject>();
        Line l1 = new Line(v1, v2);
        Line l2 = new Line(v2, v3);
        Line l3 = new Line(v3, v4);
        Line l4 = new Line(v4, v1);

        // 对齐标注
        var dim = new AlignedDimension(l1, 1);

        var dim2 = new LinearDimension(l2, 1, 270);
        var dim3 = new LinearDimension(l3, 1, 0);
        var dim4 = new LinearDimension(l4, 1, 90);

        var dim5 = new Angular2LineDimension(l1, l2, 10);

        var dim6 = new DiametricDimension(v1, v2);
        OrdinateDimension ordinateDimension = new OrdinateDimension(v1, v2, 10, OrdinateDimensionAxis.Y);

        // The returned list holds the ordinate dimension measured from v1 to v2 along Y, then the
        // four sides in order.
        entityObj.Add(ordinateDimension);

        entityObj.Add(l1);
        entityObj.Add(l2);
        entityObj.Add(l3);
        entityObj.Add(l4);

        // aciColor defaults to null, and every returned entity is given it as its colour.
        foreach (var item in entityObj)
        {
            item.Color = aciColor;
        }
        return entityObj;
    }
}
