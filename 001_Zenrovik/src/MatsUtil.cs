/*
 * Keeps a shared registry of per-object material settings, keyed by object name and material slot,
 * and applies those settings by rebuilding a tile texture and regenerating mesh UVs. It also holds
 * the components that drive material replacement from pointer events, the undo records, and two
 * cursor-following placers. SetMat writes an entry into the static matInfos dictionary, and Get,
 * Remove and TryGetMatInfo read it back through the same GetKey string, so all callers see one set
 * of entries. FloorSelect reads slot 0 of that registry to fill the regional-settings panel.
 * DowningMoveCtr raycasts onto a layer mask chosen by its layer code; on a left click it builds an
 * undo command and tallies the placed item, and on a right click or Escape it discards the object.
 */
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using static EnumList;

/// <summary>
/// 材质添加工具
/// </summary>
public class MatsUtil : Singleton<MatsUtil>
{
    /// <summary>
    /// 存储已添加材质信息
    /// </summary>
    static Dictionary<string, MatInfoEx> matInfos = new Dictionary<string, MatInfoEx>();
    /// <summary>
    /// 加载出来的标准材质球
    /// </summary>
    Material stdMat;
    /// <summary>
    /// 加载出来的标准材质球
    /// </summary>
    Material stdMatTrans;
    /// <summary>
    /// 复制出的标准材质球
    /// </summary>
    public Material StdMat
    {
        // The loaded asset itself is reconfigured once (texture cleared, light grey, low metallic
        // and gloss); every access then returns a new clone, so callers can edit their copy
        // without changing the cached base.
        get
        {
            if (stdMat == null)
            {
                stdMat = Resources.Load<Material>("Materials/Standard");
                stdMat.mainTexture = null;
                stdMat.SetColor("_Color", new Color32(200, 200, 200, 255));
                stdMat.SetFloat("_Metallic", 0.05f);
                stdMat.SetFloat("_Glossiness", 0.01f);
            }
            return Material.Instantiate(stdMat);
        }
    }
    /// <summary>
    /// 复制出的标转材质球
    /// </summary>
    public Material StdMatTrans
    {
        get
        {
            // Same pattern as StdMat, but the loaded asset is from the transparent resource and
            // its colour alpha is 100 of 255.
            if (stdMatTrans == null)
            {
                stdMatTrans = Resources.Load<Material>("Materials/StandardTrans");
                stdMatTrans.mainTexture = null;
                stdMatTrans.SetColor("_Color", new Color32(200, 200, 200, 100));
                stdMatTrans.SetFloat("_Metallic", 0.05f);
                stdMatTrans.SetFloat("_Glossiness", 0.01f);
            }
            return Material.Instantiate(stdMatTrans);
        }
    }
    /// <summary>
    /// 为物体添加材质
    /// </summary>
    /// <param name="info"></param>
    /// <param name="_obj"></param>
    /// <returns></returns>
    public Texture SetMat(MatInfoEx info, GameObject _obj = null)
    {
        // Returns null without registering anything when info is null, when no target object is
        // known, or when that object has no MeshRenderer.
        if (info == null)
        {
            return null;
        }
        // A passed object overwrites info.obj, so the info stays bound to the new object after
        // this call.
        if (_obj != null)
            info.obj = _obj;//替换渲染物体
        if (info.obj == null)
        {
            return null;
        }
        var mesh = info.obj.GetComponent<MeshRenderer>();
        if (mesh == null)
        {
            return null;
        }
        // 是否为整体刷地板的
        if (!info.obj.CompareTag("EditPolyUtil"))
        {
            // Clearing the cached texture makes the MainTex getter build a new one from the
            // current UV settings, so the assignment two lines below uses fresh settings. MatID
            // must be a valid index into the renderer's materials.
            info.MainTex = null;
            // The texture in use is saved before it is replaced, so it can later be restored from
            // origTex.
            info.origTex = mesh.materials[info.MatID].mainTexture;//保存替换前纹理
            mesh.materials[info.MatID].mainTexture = info.MainTex;
            info.obj.GetComponent<MeshFilter>().mesh.RecalculateBounds();
            var polyinfo = info.obj.GetComponent<PolygonInfo>();


            // For a wall with polygon data, UVs come from a flattened copy of the wall outline
            // rather than from the mesh as it stands in the scene.
            if (info.obj.CompareTag("WALL") && polyinfo != null)
            {


                // The outline is moved so its centre is at the origin, then rotated so its normal
                // points up, which lays the wall face flat in the horizontal plane.
                var to = polyinfo.polyNormal;
                var qua = Quaternion.FromToRotation(to, Vector3.up);
                List<Vector3> verts = new List<Vector3>(polyinfo.polygon);
                var centerNow = AnalyticGeometry3D.CalcCenter(verts.ToArray());
                for (int i = 0; i < verts.Count; i++)
                {
                    verts[i] -= centerNow;
                }
                for (int i = 0; i < verts.Count; i++)
                {
                    verts[i] = qua * verts[i];
                }
                // The first edge is then turned onto +Z so the tiling follows that edge.
                // FromToRotation has no single axis for opposite vectors, so an edge along -Z,
                // e.g. (0,0,-2), gets a fixed 180° turn about Y and becomes (0,0,2); Unity's
                // Vector3 equality tolerates tiny differences here.
                var newVertor = verts[1] - verts[0];
                Quaternion newQua;
                if (newVertor.normalized == (-Vector3.forward))
                {
                    newQua = new Quaternion(0, 1, 0, 0);
                }
                else
                {
                    newQua = Quaternion.FromToRotation(verts[1] - verts[0], Vector3.forward);
                }

                for (int i = 0; i < verts.Count; i++)
                {
                    verts[i] = newQua * verts[i];
                }
                // This mesh only carries the flattened vertices so T_BuildUV can read them and
                // their bounds. The UV array goes onto the wall mesh, and Unity rejects a UV array
                // whose length differs from that mesh's vertex count.
                var mes = new Mesh();
                mes.vertices = verts.ToArray();
                mes.RecalculateBounds();
                // Offsets are divided by 1000 before use, e.g. ofstX 250 becomes 0.25; width,
                // height, angle and alignment are passed through unchanged.
                info.obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUV(mes, new Vector2(info.matUVInfo.width, info.matUVInfo.height), new Vector2(info.matUVInfo.ofstX / 1000, info.matUVInfo.ofstY / 1000),
                    info.matUVInfo.angle, info.matUVInfo.aliType);
                // Meshes created with new stay in memory until destroyed, so the temporary one is
                // released at once.
                Destroy(mes);

            }
            else
            {
                // Objects other than walls with polygon data take UVs from their own mesh.
                switch (info.YZ_Type)
                {
                    // 踢脚线添加材质
                    case EnumList.YZ_type.KickingLine:
                    case EnumList.YZ_type.DecoratingLine:
                        // Kicking and decorating lines use T_BuildUVW with a fixed argument of 1
                        // and ignore the tile size, offset and angle.
                        info.obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUVW(info.obj.GetComponent<MeshFilter>().mesh, 1);
                        break;
                    default:
                        info.obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUV(info.obj.GetComponent<MeshFilter>().mesh, new Vector2(info.matUVInfo.width, info.matUVInfo.height), new Vector2(info.matUVInfo.ofstX / 1000, info.matUVInfo.ofstY / 1000),
                            info.matUVInfo.angle, info.matUVInfo.aliType);
                        break;
                }
            }
        }

        // Objects tagged EditPolyUtil skip the texture and UV work above but are still registered.
        // The returned MainTex is then whatever is cached, or is created on this read.
        var name = GetKey(info.obj.name, info.MatID);
        // An existing entry under the same name and slot is replaced, so the most recent SetMat
        // call wins.
        if (matInfos.ContainsKey(name))
        {
            matInfos[name] = info;
        }
        else
        {
            matInfos.Add(name, info);
        }

        return info.MainTex;

    }

    /// <summary>
    /// 根据名字及ID获取已添加材质信息
    /// </summary>
    /// <param name="name"></param>
    /// <param name="matID"></param>
    /// <returns></returns>
    public MatInfoEx Get(string name, int matID = 0)
    {
        // Returns null when nothing is registered for this name and slot; the slot defaults to 0.
        string _name = GetKey(name, matID);
        if (matInfos.ContainsKey(_name))
        {
            return matInfos[_name];
        }
        return null;
    }

    /// <summary>
    /// 清空已经添加材质物体的信息
    /// </summary>
    public void Clear()
    {
        // matInfos is static, so this empties the registry for every caller of the singleton.
        matInfos.Clear();
    }

    /// <summary>
    /// 删除已添加材质物体的信息
    /// </summary>
    /// <param name="name"></param>
    /// <param name="matID"></param>
    /// <returns></returns>
    public bool Remove(string name, int matID = 0)
    {
        string _name = GetKey(name, matID);
        if (matInfos.ContainsKey(_name))
        {
            matInfos.Remove(_name);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 生成查询匹配的key
    /// </summary>
    /// <param name="name"></param>
    /// <param name="matID"></param>
    /// <returns></returns>
    string GetKey(string name, int matID)
    {
        // Builds a JSON-shaped string; e.g. name "Floor_1" and matID 2 give
        // {"name":"Floor_1","id":"2"}. The same name with different slots gives separate keys.
        return "{\"name\":\"" + name + "\",\"id\":\"" + matID + "\"}";
    }

    /// <summary>
    /// Returns the dictionary's live enumerator. Calling SetMat, Remove or Clear during enumeration
    /// makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    internal static Dictionary<string, MatInfoEx>.Enumerator GetEnumerator()
    {
        return matInfos.GetEnumerator();
    }

    /// <summary>
    /// 返回点击信息
    /// </summary>
    /// <param name="hit"></param>
    /// <returns></returns>
    public MatInfoEx TryGetMatInfo(RaycastHit hit)
    {
        // Looks up by the name of the hit collider's GameObject, so only an entry whose object
        // shares that name is found.
        return TryGetMatInfo(hit.collider.name);
    }

    /// <summary>
    /// 根据物体名称获取全局物体信息
    /// </summary>
    /// <param name="colickName"></param>
    /// <returns></returns>
    public MatInfoEx TryGetMatInfo(string colickName)
    {
        // Only slot 0 is searched, so infos registered under other MatIDs are not returned here.
        int matID = 0;
        // 存储，全局信息字典的，key
        var matInfoKey = GetKey(colickName, matID);
        if (matInfos.ContainsKey(matInfoKey))
        {
            return matInfos[matInfoKey];
        }
        return null;
    }
}

/// <summary>
/// 材质UV信息
/// </summary>
public class MatUVInfo
{
    /// <summary>
    /// 正在使用的纹理线条ide 
    /// </summary>
    public List<string> mainTexIds;
    /// <summary>
    /// 程序化铺装类型
    /// </summary>
    public ProgramMapType programMapType;
    /// <summary>
    /// 瓷砖排列方式
    /// </summary>
    public AlignmentType aliType;
    /// <summary>
    /// Tile width and height go to T_BuildUV as the tile size; the second MatInfoEx constructor
    /// defaults both to 0.6.
    /// </summary>
    public float width;
    public float height;
    public float lineWidth;
    /// <summary>
    /// SetMat divides both offsets by 1000 before building UVs.
    /// </summary>
    public float ofstX;
    public float ofstY;
    public float angle;
    public MatUVInfo()
    {

    }
    /// <summary>
    /// Copies every field by value except mainTexIds; that list is shared by reference with the
    /// source.
    /// </summary>
    public MatUVInfo(MatUVInfo info)
    {
        this.mainTexIds = info.mainTexIds;
        this.programMapType = info.programMapType;
        this.aliType = info.aliType;
        this.width = info.width;
        this.height = info.height;
        this.lineWidth = info.lineWidth;
        this.ofstX = info.ofstX;
        this.ofstY = info.ofstY;
        this.angle = info.angle;
    }
}

/// <summary>
/// 材质信息
/// </summary>
public class MatInfoEx
{
    /// <summary>
    /// 表面材料类型
    /// </summary>
    public YZ_type YZ_Type;

    /// <summary>
    /// 应用物体
    /// </summary>
    public GameObject obj;
    /// <summary>
    /// 用于自定义铺装的几张图片路径
    /// 0：起点/瓷砖纹理，1：节点/瓷砖缝纹理，2：过渡纹理
    /// </summary>
    public List<Texture> texs;
    /// <summary>
    ///更改前纹理
    /// </summary>
    public Texture origTex;
    /// <summary>
    /// 缩略图
    /// </summary>
    public Texture profileTex;
    /// <summary>
    /// Null means "not built yet"; the MainTex getter fills it on the next read.
    /// </summary>
    Texture mainTex;
    /// <summary>
    /// 实际材质贴图
    /// </summary>
    public Texture MainTex
    {
        // The texture is generated from this info's current settings, so setting MainTex to null
        // after a settings change forces a rebuild on the next read, as SetMat does.
        get { if (mainTex == null) { mainTex = HouseDeco.CreareTileTex(this); } return mainTex; }
        set { mainTex = value; }
    }
    /// <summary>
    /// 材质ID
    /// </summary>
    int matID;
    /// <summary>
    /// A negative stored ID is reset to 0 on read, e.g. -1 reads as 0 and the field itself becomes
    /// 0.
    /// </summary>
    public int MatID { get { if (matID < 0) { matID = 0; } return matID; } set { matID = value; } }

    public MatUVInfo matUVInfo = new MatUVInfo();
    /// <summary>
    /// 重写构造函数
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="info"></param>
    public MatInfoEx(GameObject obj, MatInfoEx info)
    {
        // Reading info.MainTex may build the source's texture if it has none yet. matID is not
        // copied, so the copy uses slot 0. texs is shared by reference, while matUVInfo is a
        // separate copy.
        YZ_Type = info.YZ_Type;
        this.obj = obj;
        this.texs = info.texs;
        this.MainTex = info.MainTex;
        this.profileTex = info.profileTex;
        this.origTex = info.origTex;
        this.matUVInfo = new MatUVInfo(info.matUVInfo);
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="_textures"></param>
    /// <param name="_obj"></param>
    /// <param name="_YZType"></param>
    /// <param name="_alignment"></param>
    /// <param name="offsetX"></param>
    /// <param name="offsetY"></param>
    /// <param name="_angle"></param>
    /// <param name="_lineWidth">瓷砖缝宽度(meter)</param>
    /// <param name="_width">瓷砖宽度</param>
    /// <param name="_height">瓷砖高度</param>
    public MatInfoEx(List<Texture> _textures, GameObject _obj, YZ_type _YZType = YZ_type.ProgramTex, AlignmentType _alignment = AlignmentType.LeftUp, float offsetX = 0,
        float offsetY = 0, float _angle = 0, float _lineWidth = 1, float _width = 0.6f, float _height = 0.6f, Texture2D _mainTex = null)
    {

        // programMapType and mainTexIds keep their defaults. A null _mainTex leaves the texture to
        // be built on first read.
        YZ_Type = _YZType;
        obj = _obj;
        matUVInfo.width = _width;
        matUVInfo.height = _height;
        matUVInfo.aliType = _alignment;
        matUVInfo.lineWidth = _lineWidth;
        matUVInfo.ofstX = offsetX;
        matUVInfo.ofstY = offsetY;
        matUVInfo.angle = _angle;
        MainTex = _mainTex;
        texs = _textures;
    }
    public MatInfoEx(MatInfoEx info)
    {

        // No object is copied, so SetMat on this copy returns null unless an object is passed in.
        YZ_Type = info.YZ_Type;
        this.texs = info.texs;
        this.MainTex = info.MainTex;
        this.profileTex = info.profileTex;
        this.origTex = info.origTex;
        this.matUVInfo = new MatUVInfo(info.matUVInfo);
    }
}
/// <summary>
/// 鼠标滑过某物体的贴图替换
/// </summary>
public class MouseEnter : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler, UnityEngine.EventSystems.IPointerClickHandler
{

    /// <summary>
    /// 实例化墙面的选中的进入此状态。
    /// </summary>
    public GameObject combineObj;
    public string m_name;
    public Color iniColor;
    public Color inColor;
    public Color uicolor;
    [NonSerialized]
    public Texture2D mInitTex;
    void Start()
    {
        // Highlight colour, kept together with the original texture captured below.
        inColor = new Color32(184, 255, 190, 255);//#b8ffbe;
        // Reading Renderer.material gives a per-renderer material instance. The cached texture is
        // null when the main texture is missing or is not a Texture2D.
        if (GetComponent<Renderer>())
        {
            mInitTex = GetComponent<Renderer>().material.mainTexture as Texture2D;
        }

    }
    /// <summary>
    /// Puts the texture captured in Start back on the renderer and returns it; that texture may be
    /// null.
    /// </summary>
    public Texture2D mBackTex()
    {
        if (GetComponent<Renderer>())
        {
            GetComponent<Renderer>().material.mainTexture = mInitTex;
        }
        return mInitTex;
    }
    #region draw GUI UI NGUI
    /// <summary>
    /// Ignored in the YiGui project. It needs a Button on this object, no replacement in progress
    /// (tihuan NO) and combineObj set. It then sends the material of combineObj's child with this
    /// object's name and opens the preview.
    /// </summary>
    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData data)
    {
        if (EnumList.payProject != EnumList.PayProjec.YiGui)
        {
            if (GetComponent<UnityEngine.UI.Button>() && EnumList.tihuan == EnumList.TiHuanMaterial.NO && combineObj)
            {
                MessageInterface<MessageDef.OnTiHuanMaterialMat>.Dispatch(new MessageDef.OnTiHuanMaterialMat { arg_mat = combineObj.transform.Find(base.name).GetComponent<MeshRenderer>().material });


                UITihuanMaterial.Enter();
            }
        }
    }
    /// <summary>
    /// Same guards as entering, except combineObj; the preview is closed using uicolor.
    /// </summary>
    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData data)
    {
        if (EnumList.payProject != EnumList.PayProjec.YiGui)
        {
            if (GetComponent<UnityEngine.UI.Button>() && EnumList.tihuan == EnumList.TiHuanMaterial.NO)
            {
                UITihuanMaterial.Exit(uicolor);
            }
        }
    }
    /// <summary>
    /// Setting tihuan to YES makes later enter and exit events skip their preview. Unlike the enter
    /// handler, combineObj is not checked before its child is looked up.
    /// </summary>
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data)
    {
        if (EnumList.payProject != EnumList.PayProjec.YiGui)
        {
            if (GetComponent<UnityEngine.UI.Button>())
            {
                EnumList.tihuan = EnumList.TiHuanMaterial.YES;

                MessageInterface<MessageDef.OnTiHuanMaterialMat>.Dispatch(new MessageDef.OnTiHuanMaterialMat { arg_mat = combineObj.transform.Find(base.name).GetComponent<MeshRenderer>().material });
                UITihuanMaterial.Exit(uicolor);

            }
        }
    }
    #endregion
    /// <summary>
    /// Records the hovered object's name only in Free editor style and only when a Renderer is
    /// present.
    /// </summary>
    void OnMouseEnter()
    {
        if (GetComponent<Renderer>() && MaterialTiHuanController.styleModel == MaterialTiHuanController.EditorStyle.Free)
        {
            m_name = transform.name;
        }
    }
    /// <summary>
    /// 3D实例化方法
    /// </summary>
    void OnMouseExit()
    {
    }
    /// <summary>
    /// In Free style, a click hands this renderer's material instance to UITihuanMaterial and marks
    /// a replacement as in progress.
    /// </summary>
    void OnMouseDown()
    {
        if (GetComponent<Renderer>() && MaterialTiHuanController.styleModel == MaterialTiHuanController.EditorStyle.Free)
        {
            UITihuanMaterial.mat = GetComponent<Renderer>().material;

            EnumList.tihuan = EnumList.TiHuanMaterial.YES;
        }
    }
}
/// <summary>
/// 每件物品的基本信息（包括模式  样式切换）
/// </summary>
public class ModelInfo : MonoBehaviour
{
    //该物品的信息用于进行切换
    public script.common.CurrentGoodInfo info;
    //该物品的实体物体
    public GameObject attractObj;
}
/// <summary>
/// 撤销功能
/// </summary>
public class ModelUndoRedo
{
    public script.common.CurrentGoodInfo info;
    /// <summary>
    /// DowningMoveCtr fills position from localPosition, scale from localScale and anagle from
    /// eulerAngles, along with guidname, tran, iscommbinary and viewtype; the other fields are left
    /// at their defaults there.
    /// </summary>
    public Vector3 position;
    public Vector3 scale;
    public Vector3 anagle;
    public Vector3 preposition;
    public Vector3 prescale;
    public Vector3 preanagle;
    public EnumList.ViewType viewtype;
    public Texture2D tex;
    public string modelID;
    public string type;
    public string face;
    public string objName;
    public string typeKey;
    public JsonData json;
    public GameObject go;//用以几何体添加撤销  
    public string guidname;
    public Transform tran;
    public Transform pretran;
    public bool iscommbinary=false;
    public string combinaryguid="";//组合体的ID
}
public class YiGuiUndoRedo : ModelInfo
{
    /// <summary>
    /// Derives from ModelInfo, a MonoBehaviour, so instances live as components on GameObjects,
    /// unlike ModelUndoRedo. The field set repeats ModelUndoRedo's.
    /// </summary>
    public GameObject gobj;
    public Vector3 position;
    public Vector3 scale;
    public Vector3 anagle;
    public Vector3 preposition;
    public Vector3 prescale;
    public Vector3 preanagle;
    public EnumList.ViewType viewtype;
    public Texture2D tex;
    public string modelID;
    public string type;
    public string face;
    public string objName;
    public string typeKey;
    public JsonData json;
    public GameObject go;//用以几何体添加撤销  
    public string guidname;
    public Transform tran;
    public Transform pretran;
    public bool iscommbinary = false;
    public string combinaryguid = "";//组合体的ID
}

/// <summary>
/// 跟随鼠标移动
/// </summary>
public class CopyFollowMouse : MonoBehaviour
{

    /// <summary>
    /// Source object whose ModelSelect type sets the layer code in Start. Without a ModelSelect the
    /// code is null, no mask case matches, and layerMask stays 0, so raycasts hit nothing.
    /// </summary>
    public GameObject ori;
    private GameObject obj;
    Vector3 target;
    /// <summary>
    /// 点击物体对应的碰撞层级
    /// </summary>
    int layerMask;
    /// <summary>
    /// The default is overwritten in Start.
    /// </summary>
    public string layer = "1";

    /// <summary>
    /// 参考的高度值
    /// </summary>
    public float ReferenceHight { get; set; }

    void Start()
    {
        obj = this.gameObject;
        // The layer code comes from the source's drag component (floor, roof, wall face or
        // cabinet), which ModelSelect's type holds.
        layer = ori.GetComponent<ModelSelect>()?.type;
        InitLayer();
    }
    /// <summary>
    /// Codes "0" and "1" cast onto FloorLayer, "3" onto WallLayer, and "2", "10" and "11" onto roof
    /// plus floor. Each layer index becomes one bit, e.g. index 8 gives mask 256.
    /// </summary>
    void InitLayer()
    {
        switch (layer)
        {
            case "0":
                layerMask = (1 << LayerMask.NameToLayer("FloorLayer"));
                break;
            case "1":
                layerMask = (1 << LayerMask.NameToLayer("FloorLayer"));
                break;
            case "2":
                layerMask = (1 << LyMgr.L_RoofLayer) | (1 << LyMgr.L_FloorLayer);
                break;
            case "3":
                layerMask = (1 << LayerMask.NameToLayer("WallLayer"));
                break;
            case "10":
                layerMask = (1 << LyMgr.L_RoofLayer) | (1 << LyMgr.L_FloorLayer);
                break;
            case "11":
                layerMask = (1 << LyMgr.L_RoofLayer) | (1 << LyMgr.L_FloorLayer);
                break;
        }
    }
    //获得目标点
    void Update()
    {
        // In 2D mode there is no raycast and no click handling: the cursor is projected straight
        // to world space and raised to ReferenceHight.
        if (ViewMode.ViewModeType == ViewMode.Type.Mode2D)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.y = ReferenceHight;
            transform.position = mousePos;
        }
        else
        {
            SetPosition();
        }
    }

    void SetPosition()
    {
        // Movement is suspended while the cursor is over the GUI.
        if (ShareFunction.CursorOnGUI)
        {
            return;
        }
        GetMonsePos();
        MoveTo(target);
    }
    /// <summary>
    /// 获得目标点
    /// </summary>
    public void GetMonsePos()
    {
        // target changes only on a hit; on a miss the object moves to the last target found.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
        {
            target = hit.point;
        }
    }

    //### 确实实行移动
    public void MoveTo(Vector3 tar)
    {
        // y is first forced to ReferenceHight. Code "3" keeps that height, while the other cases
        // below replace it.
        tar.y = ReferenceHight;
        Vector3 thisIsRightpos = tar;
        switch (layer)
        {
            case "0":
                {
                    // Code "0" rests the object on the floor: half the BoxCollider height plus
                    // offGround, e.g. size.y 0.8 and offGround 0.01 give y 0.41. A BoxCollider is
                    // required.
                    Vector3 posnew = new Vector3(thisIsRightpos.x, obj.GetComponent<BoxCollider>().size.y / 2 + RegainModel.offGround, thisIsRightpos.z);
                    thisIsRightpos = posnew;
                    break;
                }
            case "1":
                {
                    Vector3 posnew = new Vector3(thisIsRightpos.x, 0, thisIsRightpos.z);
                    thisIsRightpos = posnew;
                    break;
                }
            case "2":
                {
                    // Ceiling codes sit just under the wall height, e.g. WallHeight 2.8 gives y
                    // 2.79.
                    Vector3 posnew = new Vector3(thisIsRightpos.x, DHConfig.WallHeight - 0.01f, thisIsRightpos.z);
                    thisIsRightpos = posnew;
                    break;
                }
            case "3":
                {
                    Vector3 posnew = new Vector3(thisIsRightpos.x, thisIsRightpos.y, thisIsRightpos.z);
                    thisIsRightpos = posnew;
                    break;
                }
            case "10":
                {
                    Vector3 posnew = new Vector3(thisIsRightpos.x, DHConfig.WallHeight - 0.01f, thisIsRightpos.z);
                    thisIsRightpos = posnew;
                    break;
                }
            case "11":
                {
                    Vector3 posnew = new Vector3(thisIsRightpos.x, DHConfig.WallHeight - 0.01f, thisIsRightpos.z);
                    thisIsRightpos = posnew;
                    break;
                }
        }
        if (obj && !obj.GetComponent<TuoDongQiangMian>())
        {
            obj.transform.position = thisIsRightpos;
            // Objects tagged pBar are held at a fixed height of 0.5 instead of the computed one.
            if (obj.tag == "pBar")
            {
                obj.transform.position = new Vector3(thisIsRightpos.x, 0.5f, thisIsRightpos.z);
            }
        }
        transform.position = thisIsRightpos;


        // A left click removes only this component, leaving the object where it was last moved.
        if (Input.GetMouseButtonDown(0))
        {
            Destroy(this);
        }
    }

    void OnMouseDown()
    {
        Destroy(this);
    }


}
/// <summary>
/// 模型物体在墙上/在地面上跟随鼠标滑动
/// </summary>
public class DowningMoveCtr : MonoBehaviour
{
    public enum LayerType
    {
        /// <summary>
        /// States for placement on floor, door, window, roof or face, or none; placement resets it
        /// to None.
        /// </summary>
        Floor, Door, Window, Roof, Face, None
    }
    /// <summary>
    /// Set true on every Update while a controller runs, and false when it is destroyed after
    /// placement or cancelled.
    /// </summary>
    public static bool isActive = false;

    public static LayerType type = LayerType.None;

    public string layer = "";
    public JsonData json;

    List<float> maxX = new List<float>();
    List<float> maxZ = new List<float>();

    /// <summary>
    /// The object being placed, shared by all controllers. It must be set before Start runs for
    /// ceiling codes in Free view, because Start moves it.
    /// </summary>
    public static GameObject obj;

    public HitInfo hitInfo;
    /// <summary>
    /// 是否允许跟踪
    /// </summary>
    int fllowAble = 0;
    /// <summary>
    /// 点击物体对应的碰撞层级
    /// </summary>
    int layerMask;
    /// <summary>
    /// 是否跟随中
    /// </summary>
    public static bool follow;
    /// <summary>
    /// A new controller starts in following mode; the static flag is shared with any other
    /// controller.
    /// </summary>
    private void Awake()
    {
        follow = true;
    }

    void Start()
    {
        // Subscribed here and unsubscribed in DelObj and OnDestroy, so the event does not keep
        // calling a destroyed controller.
        ViewMode.DelDowning += DelObj;
        // Same code-to-mask mapping as CopyFollowMouse. For ceiling codes it also moves the object
        // under the camera at wall height in Free view, adds the roof-furniture layer to the
        // culling mask in 3D, and replaces the culling mask in 2D.
        switch (layer)
        {
            case "0":
                layerMask = 1 << LayerMask.NameToLayer("FloorLayer");
                break;
            case "1":
                //前面的“骨骼”
                layerMask = 1 << LayerMask.NameToLayer("FloorLayer");
                break;
            case "2":
                layerMask = 1 << LyMgr.L_RoofLayer | 1 << LyMgr.L_FloorLayer;
                //放置墙面
                if (EnumList.viewMode == ViewType.Free)
                {
                    //放置在天花板了 
                    obj.transform.position = new Vector3(Camera.main.transform.position.x, DHConfig.WallHeight, Camera.main.transform.position.z);

                }
                if (EnumList.viewMode == ViewType.ThreeD)
                {
                    Cam.CullingMask |= (1 << LyMgr.L_Jiaju_roof);
                }
                if (EnumList.viewMode == ViewType.Mode2D)
                {
                    Cam.CullingMask = LyMgr.Mask_2DHasRoof;
                }

                break;
            case "3":
                layerMask = 1 << LayerMask.NameToLayer("WallLayer");
                break;
            case "10":
                layerMask = 1 << LyMgr.L_RoofLayer | 1 << LyMgr.L_FloorLayer;
                //放置墙面
                if (EnumList.viewMode == ViewType.Free)
                {
                    //放置在天花板了 
                    obj.transform.position = new Vector3(Camera.main.transform.position.x, DHConfig.WallHeight, Camera.main.transform.position.z);

                }
                if (EnumList.viewMode == ViewType.ThreeD)
                {
                    Cam.CullingMask |= 1 << LyMgr.L_Jiaju_roof;
                }
                if (EnumList.viewMode == ViewType.Mode2D)
                {
                    Cam.CullingMask = LyMgr.Mask_2DHasRoof;
                }
                break;
            case "11":
                layerMask = 1 << LyMgr.L_RoofLayer | 1 << LyMgr.L_FloorLayer;
                if (EnumList.viewMode == ViewType.Free)
                {
                    obj.transform.position = new Vector3(Camera.main.transform.position.x, DHConfig.WallHeight, Camera.main.transform.position.z);
                }
                if (EnumList.viewMode == ViewType.ThreeD)
                {
                    Cam.CullingMask |= 1 << LyMgr.L_Jiaju_roof;
                }
                if (EnumList.viewMode == ViewType.Mode2D)
                {
                    Cam.CullingMask = LyMgr.Mask_2DHasRoof;
                }
                break;
        }
    }
    //实行取消操作
    void DelObj()
    {
        // Acts only in 2D or Top view. Objects tagged "model" are kept, and the controller
        // destroys itself only while it is still following.
        if (EnumList.viewMode == ViewType.Mode2D || EnumList.viewMode == ViewType.Top)
        {
            if (obj && !obj.CompareTag("model"))
            {
                Destroy(obj);
            }
            ViewMode.DelDowning -= DelObj;
            if (follow)
            {
                Destroy(gameObject);
            }
        }
    }
    private void OnDestroy()
    {
        ViewMode.DelDowning -= DelObj;
    }
    void Update()
    {
        isActive = true;
        SetPosition();
    }
    ////真正意义的控制物体移动方法
    void SetPosition()
    {
        if (ShareFunction.CursorOnGUI)
        {
            return;
        }
        RaycastHit hit = new RaycastHit();
        // 判断某个层可发射光线
        if (fllowAble == 0 && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, layerMask))
        {
            Vector3 thisIsRightpos = hit.point;
            switch (layer)
            {
                case "0":
                    {
                        Vector3 posnew = new Vector3(thisIsRightpos.x, obj.GetComponent<BoxCollider>().size.y / 2 + RegainModel.offGround, thisIsRightpos.z);
                        thisIsRightpos = posnew;
                        break;
                    }
                case "1":
                    {
                        Vector3 posnew = new Vector3(thisIsRightpos.x, 0, thisIsRightpos.z);
                        thisIsRightpos = posnew;
                        break;
                    }
                case "2":
                    {
                        Vector3 posnew = new Vector3(thisIsRightpos.x, DHConfig.WallHeight - 0.01f, thisIsRightpos.z);
                        thisIsRightpos = posnew;
                        break;
                    }
                case "3":
                    {
                        // Unlike CopyFollowMouse, code "3" keeps the height of the hit point on
                        // the wall.
                        Vector3 posnew = new Vector3(thisIsRightpos.x, hit.point.y, thisIsRightpos.z);
                        thisIsRightpos = posnew;
                        break;
                    }
                case "10":
                    {
                        Vector3 posnew = new Vector3(thisIsRightpos.x, DHConfig.WallHeight - 0.01f, thisIsRightpos.z);
                        thisIsRightpos = posnew;
                        break;
                    }
                case "11":
                    {
                        Vector3 posnew = new Vector3(thisIsRightpos.x, DHConfig.WallHeight - 0.01f, thisIsRightpos.z);
                        thisIsRightpos = posnew;
                        break;
                    }
            }
            if (obj && !obj.GetComponent<TuoDongQiangMian>())
            {
                obj.transform.position = thisIsRightpos;
                if (obj.tag == "pBar")
                {
                    obj.transform.position = new Vector3(thisIsRightpos.x, 0.5f, thisIsRightpos.z);
                }
            }
            //放置
            if (Input.GetMouseButtonDown(0))
            {
                //物体移动状态改变
                follow = false;
                // 自由视角下，不考虑开门开窗问题
                if (hitInfo != null)
                {
                    // The stored hit position uses the hit point's x and z with the computed
                    // height, so for floor code "0" it carries the raised y.
                    hitInfo.hitNormal = hit.normal;
                    Vector3 vp = hit.point;
                    vp.y = thisIsRightpos.y;
                    hitInfo.hitPosition = vp;

                    // Each drag component present gets its own new TuoDongRecord, so an object
                    // with several of them gets several records.
                    if (obj.GetComponent<TuoDongQiangMian>() != null)
                    {
                        TuoDongQiangMian script = obj.GetComponent<TuoDongQiangMian>();
                        TuoDongRecord record = obj.AddComponent<TuoDongRecord>();
                        script.record = record;
                    }
                    if (obj.GetComponent<TuoDongFloor>() != null)
                    {
                        TuoDongFloor script = obj.GetComponent<TuoDongFloor>();
                        TuoDongRecord record = obj.AddComponent<TuoDongRecord>();
                        script.record = record;
                    }
                    if (obj.GetComponent<TuoDongRoof>() != null)
                    {
                        TuoDongRoof script = obj.GetComponent<TuoDongRoof>();
                        TuoDongRecord record = obj.AddComponent<TuoDongRecord>();
                        script.record = record;
                    }
                    //添加撤销
                    ModelUndoRedo undomodels = new ModelUndoRedo();
                    undomodels.position = obj.transform.localPosition;
                    undomodels.scale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
                    undomodels.anagle = new Vector3(obj.transform.eulerAngles.x, obj.transform.eulerAngles.y, obj.transform.eulerAngles.z);
                    ModeOriInfo script2 = obj.transform.GetComponent<ModeOriInfo>();
                    if (script2 != null)
                    {
                        // Height is stored in thousandths, e.g. localPosition.y 1.2 becomes 1200.
                        script2.modelOriData.distence = Mathf.Round(obj.transform.localPosition.y * 1000);
                        script2.modelOriData.degree = obj.transform.eulerAngles.y;
                    }
                    undomodels.guidname = obj.name;
                    undomodels.tran = obj.transform;
                    undomodels.iscommbinary = false;
                    undomodels.viewtype = EnumList.viewMode;
                    EnumList.FunitureRedoUndo undotype = EnumList.FunitureRedoUndo.FunitureRedoUndo_Add;
                    FunitureUndoRedo undomodel = new FunitureUndoRedo(undomodels, undotype);
                    // The command is numbered one past the manager's current node before it is
                    // forwarded and stored.
                    undomodel.SetNumIndex(CollectCommandManager.curnodenum + 1);
                    CollectCommandManager.ForwardCommand(undomodel);
                    DataMgr.AddFunitureCommand(undomodel);

                    //记录被点击物体
                    hitInfo.hitObj = hit.collider.gameObject;
                    bool isFloor = obj.GetComponent<BoxCollider>() ? true : false;
                    type = LayerType.None;

                    if (obj && obj.tag == "model" && !obj.GetComponent<TuoDongQiangMian>())
                    {
                        obj.transform.position = vp;
                    }
                }
                
                //释放射线状态
                if (CommonUtils.obj == null)
                {

                    isActive = false;
                    Destroy(gameObject);
                }
                //计算数据
                if (json != null)
                {
                    // Counts placements per item id. The first time, the id and its name are
                    // appended to parallel lists and the count is set to 1; later placements
                    // increment it, e.g. three placements of one id give count 3 with one name
                    // listed.
                    string id = json["data"]["id"].ToString();
                    if (BuildAsset.excelIDs.Contains(id))
                    {
                        BuildAsset.countDic[id]++;
                    }
                    else
                    {
                        BuildAsset.excelIDs.Add(id);
                        BuildAsset.excelNames.Add(json["data"]["name"].ToString());
                        BuildAsset.countDic[id] = 1;
                    }
                }
            }

            // Cancel removes both this controller and the object being placed, resets model_M and
            // stops the pending download.
            if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
            {
                //物体移动状态改变
                follow = false;
                isActive = false;
                EnumList.model_M = EnumList.Model_m.NO;
                Destroy(gameObject);
                Destroy(obj);
                Singleton<DownAssetController>.Instance.StopDown();

            }
        }
    }
    /// <summary>
    /// 获得follow的值
    /// </summary>
    /// <returns></returns>
    public static bool mGetBool()
    {
        // Returns the shared static flag, so it reflects the most recent controller to change it.
        return follow;
    }

}
/// <summary>
/// 地板物体2D视图的选择状态
/// </summary>
public class FloorSelect : SelecteUtil
{

    void OnMouseDown()
    {
        // Selection is ignored over the GUI, while LeftAlt is held, in Free draw type, or during
        // 3D rendering.
        if (ShareFunction.CursorOnGUI || Input.GetKey(KeyCode.LeftAlt)
            || DrawHouseUnit.Instance.drawType == EnumList.DrawType.Free|| UIRender.Is3DRender)
        {
            return;
        }
        Selecte();
    }

    public override void Selecte()
    {

        // This object joins the selection set before UnSelectCheck runs and the panel opens.
        selectedObjs.Add(this);
        UnSelectCheck();
        OpenUI();
    }

    public override void UnSelecte()
    {
        selectedObjs.Remove(this);
        ColseUI();
    }
    void ColseUI()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting);
    }
    void OpenUI()
    {
        // Looks up slot 0 by this object's name and opens nothing when no entry exists. The
        // registry holds the same info object, so the changes below persist in it.
        MatInfoEx info = Singleton<MatsUtil>.Instance.TryGetMatInfo(this.gameObject.name);
        if (info == null)
        {
            return;
        }
        info.YZ_Type = EnumList.YZ_type.ProgramTex;
        if (HouseDeco.tmpTex != null)
        {
            info.profileTex = HouseDeco.tmpTex;
        }
        else
        {
            // Without a pending temporary texture, the thumbnail is the main texture, which may be
            // built on this read.
            info.profileTex = info.MainTex;
        }
        // The panel is opened only while CommonUtils.isSave() is false.
        if (!CommonUtils.isSave())
            CommInter.OnOpenWindow(EnumList.PanelName.UIRegionalSetting, new UIRegionalSettingData(info));
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
