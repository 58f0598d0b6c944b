using Alchemy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设计-橱柜：台面的设置。 Picks the worktop material and thickness, and on confirm lays a slab of
/// that thickness over the top board (顶板) of the selected cabinet, as UIDingXian does for the
/// mouldings.
/// </summary>
public class UITaiMian : UIBase
{
    public Button closeBtn;//关闭按钮
    public Button sureBtn;//确认按钮
    public Button cancelBtn;//取消按钮
    public Button materialBtn;//原材按钮
    public InputField thickInput;//台面厚度(mm)
    private RawImage materialImg;//原材
    private UITaiMianData mMyData;
    /// <summary>
    /// Name ending of the worktop object under the cabinet; a rebuild removes the old one.
    /// </summary>
    private const string taimianModelName = "_台面";

    public override bool Init(object data)
    {
        mMyData = data as UITaiMianData;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        materialImg = materialBtn.transform.Find("Image").GetComponent<RawImage>();
        CommInter.OnLoadImg(materialImg, CommData.TaimianID.ToString());
        // BoardBlockGen.thicknes is in metres; the field shows millimetres (0.045 shows 45).
        thickInput.text = Mathf.Round(BoardBlockGen.thicknes * 1000f).ToString();
        thickInput.onEndEdit.AddListener(OnThick);
        materialBtn.onClick.AddListener(OnMaterial);
        closeBtn.onClick.AddListener(OnCancel);
        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);
    }

    /// <summary>
    /// Whole millimetres from 1 upward; other text puts the current thickness back.
    /// </summary>
    void OnThick(string str)
    {
        int m_value;
        if (int.TryParse(str, out m_value) && m_value > 0)
        {
            BoardBlockGen.thicknes = m_value / 1000f;
        }
        thickInput.text = Mathf.Round(BoardBlockGen.thicknes * 1000f).ToString();
    }

    void OnMaterial()
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UILoftMaterial, new UILoftMaterialData(materialImg));
    }

    void OnSure()
    {
        OnThick(thickInput.text);
        GameObject closet = OverrideModelToolPlaneController.instance.pTool != null ? OverrideModelToolPlaneController.instance.pTool.current : null;
        if (closet != null)
        {
            CreateTaiMian(closet, materialImg.texture);
        }
        // As in UIDingXian, confirming also runs the caller's callback and closes.
        OnCancel();
    }

    void OnCancel()
    {
        mMyData?.OnCancel?.Invoke();
        CommInter.OnCloseWindow(EnumList.PanelName.UITaiMian);
    }

    /// <summary>
    /// Extrudes the top board's outline (millimetres, in the cabinet's frame) by the worktop
    /// thickness and sets it on the board's upper face. Nothing is built when the cabinet has no
    /// top board with an outline.
    /// </summary>
    static void CreateTaiMian(GameObject closet, Texture tex)
    {
        GameObject board = FindBoard(closet.transform, "顶板");
        if (board == null || !ClosetTools.ClosetDicString.ContainsKey(board))
        {
            return;
        }
        OneSubModels sub = ClosetTools.ClosetDicString[board];
        if (sub.subModels.Count == 0 || sub.subModels[0].points == null || sub.subModels[0].points.Count < 3)
        {
            return;
        }
        for (int i = 0; i < closet.transform.childCount; i++)
        {
            if (closet.transform.GetChild(i).name.EndsWith(taimianModelName))
            {
                GameObject.Destroy(closet.transform.GetChild(i).gameObject);
            }
        }
        Vector2[] poly = new Vector2[sub.subModels[0].points.Count];
        for (int i = 0; i < poly.Length; i++)
        {
            poly[i] = sub.subModels[0].points[i] / 1000f;
        }
        Material mat = GameObject.Instantiate(Resources.Load<Material>("Materials/Plane"));
        mat.mainTexture = tex;
        GameObject geo = MeshGenerator.O_Extrude(poly, BoardBlockGen.thicknes, mat, closet.name + taimianModelName);
        // The slab turns with the cabinet and is moved so that it lies centred on the board's upper face.
        geo.transform.rotation = closet.transform.rotation;
        Bounds face = board.GetComponentInChildren<Renderer>().bounds;
        Bounds slab = geo.GetComponent<Renderer>().bounds;
        geo.transform.position += new Vector3(face.center.x, face.max.y + slab.extents.y, face.center.z) - slab.center;
        geo.transform.SetParent(closet.transform);
        geo.layer = LayerMask.NameToLayer("Closet");
        geo.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// First object below root whose name contains name, depth first.
    /// </summary>
    static GameObject FindBoard(Transform root, string name)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name.Contains(name))
            {
                return child.gameObject;
            }
            GameObject found = FindBoard(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
