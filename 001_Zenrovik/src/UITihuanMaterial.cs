using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 替换当前材质。 Opened by OverrideModelToolPlaneController after ComebinMesheDemo has joined the
/// model's parts by material under its combineObj. One button per part (MouseEnter): hovering
/// tints the part, clicking picks it. The texture chosen in UILoftMaterial goes on the picked part,
/// in the joined preview and on the model itself; closing leaves the replacement mode.
/// </summary>
public class UITihuanMaterial : UIBase
{
    /// <summary>
    /// The material of the part under the pointer, or of the part picked (MouseEnter sets it).
    /// </summary>
    public static Material mat;
    /// <summary>
    /// Hover tint, the same green as MouseEnter.inColor.
    /// </summary>
    static readonly Color enterColor = new Color32(184, 255, 190, 255);

    public Transform m_partsContent;//部件按钮的父物体
    public GameObject m_partItem;//部件按钮模板(Button, 子物体 "Text")
    public Text m_curText;//当前部件
    public Button materialBtn;//材质按钮
    public Button sureBtn;//替换
    public Button closeBtn;//完成
    private RawImage materialImg;
    private UITihuanMaterialData mMyData;
    private GameObject combineObj;
    private Material shownMat;
    private bool m_flag;

    public override bool Init(object data)
    {
        mMyData = data as UITihuanMaterialData;
        mat = null;
        EnumList.tihuan = EnumList.TiHuanMaterial.NO;
        if (m_flag)
        {
            OnData();
        }
        return true;
    }

    protected override void Start()
    {
        base.Start();
        materialImg = materialBtn.transform.Find("Image").GetComponent<RawImage>();
        materialBtn.onClick.AddListener(OnMaterial);
        sureBtn.onClick.AddListener(OnSure);
        closeBtn.onClick.AddListener(OnClose);
        m_partItem.SetActive(false);
        // Static event, removed in OnDestroy.
        MessageInterface<MessageDef.OnTiHuanMaterialMat>.msgHandler += OnTiHuanMaterialMat;
        m_flag = true;
        OnData();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MessageInterface<MessageDef.OnTiHuanMaterialMat>.msgHandler -= OnTiHuanMaterialMat;
        mat = null;
    }

    /// <summary>
    /// Tints the part under the pointer.
    /// </summary>
    public static void Enter()
    {
        if (mat != null)
        {
            mat.color = enterColor;
        }
    }

    /// <summary>
    /// Puts the part's own colour back (the button keeps it in MouseEnter.uicolor).
    /// </summary>
    public static void Exit(Color color)
    {
        if (mat != null)
        {
            mat.color = color;
        }
    }

    /// <summary>
    /// The part label follows the picked material, which a click in the 3D view can change too.
    /// </summary>
    void Update()
    {
        if (shownMat != mat)
        {
            shownMat = mat;
            string part = PartName(mat);
            m_curText.text = part ?? "";
        }
    }

    /// <summary>
    /// One button per part of the joined model, named like its part so MouseEnter finds it.
    /// </summary>
    void OnData()
    {
        for (int i = m_partsContent.childCount - 1; i >= 0; i--)
        {
            if (m_partsContent.GetChild(i).gameObject != m_partItem)
            {
                Destroy(m_partsContent.GetChild(i).gameObject);
            }
        }
        ComebinMesheDemo demo = mMyData != null && mMyData.m_model != null ? mMyData.m_model.GetComponent<ComebinMesheDemo>() : null;
        combineObj = demo != null ? demo.combineObj : null;
        if (combineObj == null)
        {
            return;
        }
        for (int i = 0; i < combineObj.transform.childCount; i++)
        {
            Transform part = combineObj.transform.GetChild(i);
            GameObject go = Instantiate(m_partItem, m_partsContent);
            go.name = part.name;
            go.transform.Find("Text").GetComponent<Text>().text = part.name;
            MouseEnter enter = go.AddComponent<MouseEnter>();
            enter.combineObj = combineObj;
            enter.uicolor = part.GetComponent<MeshRenderer>().material.color;
            go.SetActive(true);
        }
    }

    void OnTiHuanMaterialMat(MessageDef.OnTiHuanMaterialMat arg)
    {
        mat = arg.arg_mat;
    }

    void OnMaterial()
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UILoftMaterial, new UILoftMaterialData(materialImg));
    }

    /// <summary>
    /// Puts the chosen texture on the picked part, then frees the pick for the next part.
    /// </summary>
    void OnSure()
    {
        string part = PartName(mat);
        if (part == null || materialImg.texture == null)
        {
            CommonUtils.SetTips(true, "请先选择部件和材质");
            return;
        }
        mat.mainTexture = materialImg.texture;
        // The model's own materials of that part get it as well; the joined copy is only shown
        // during the replacement.
        foreach (MeshRenderer renderer in mMyData.m_model.GetComponentsInChildren<MeshRenderer>(true))
        {
            if (renderer.transform.IsChildOf(combineObj.transform))
            {
                continue;
            }
            foreach (Material m in renderer.sharedMaterials)
            {
                if (m != null && BaseName(m.name) == BaseName(part))
                {
                    Material[] mats = renderer.materials;
                    for (int i = 0; i < mats.Length; i++)
                    {
                        if (mats[i] != null && BaseName(mats[i].name) == BaseName(part))
                        {
                            mats[i].mainTexture = materialImg.texture;
                        }
                    }
                    break;
                }
            }
        }
        EnumList.tihuan = EnumList.TiHuanMaterial.NO;
    }

    /// <summary>
    /// Leaves the replacement mode: picking off, the camera's layers and the windows back, the
    /// preview plane gone.
    /// </summary>
    void OnClose()
    {
        EnumList.tihuan = EnumList.TiHuanMaterial.NO;
        EnumList.isCZTH = false;
        MaterialTiHuanController.styleModel = MaterialTiHuanController.EditorStyle.None;
        if (MaterialTiHuanController.plane != null)
        {
            Destroy(MaterialTiHuanController.plane);
        }
        if (Camera.main != null)
        {
            Camera.main.cullingMask = OverrideModelToolPlaneController.initLayer;
        }
        OverrideModelToolPlaneController.SType = OverrideModelToolPlaneController.ToolSelect.None;
        CommInter.OnCloseWindow(EnumList.PanelName.UITihuanMaterial);
        Message_Deal.IsTagType(false, EnumList.MainState.ReplacementModel);
    }

    /// <summary>
    /// Name of the joined part drawn with material m, or null.
    /// </summary>
    string PartName(Material m)
    {
        if (m == null || combineObj == null)
        {
            return null;
        }
        for (int i = 0; i < combineObj.transform.childCount; i++)
        {
            MeshRenderer renderer = combineObj.transform.GetChild(i).GetComponent<MeshRenderer>();
            if (renderer != null && renderer.sharedMaterial == m)
            {
                return combineObj.transform.GetChild(i).name;
            }
        }
        return null;
    }

    /// <summary>
    /// A material name without the " (Instance)" endings that copies add.
    /// </summary>
    static string BaseName(string name)
    {
        while (name.EndsWith(" (Instance)"))
        {
            name = name.Substring(0, name.Length - " (Instance)".Length);
        }
        return name;
    }
}
