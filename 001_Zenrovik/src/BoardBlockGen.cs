/*
 * Builds closet top-trim and base-trim meshes. Each Gen coroutine copies the shared material and
 * applies the given texture. It then downloads a cross-section profile for UILoftStyle.profileId
 * through GetSectionFront, which writes into a static field chosen by attrType. Next it finds the
 * "顶板" or "底板" board under the current closet, deletes older trim of the same kind and turns the
 * board outline into a 3D path. Path, profile and material then go to CreateTopLine, which lofts
 * the mesh, places it and attaches a ClosetTopLine component holding those inputs. Set attrType
 * through OnDangShuiSelected before starting a coroutine, because these fields are static and
 * shared by every call.
 */
using System.Collections;
using System.Collections.Generic;
using Alchemy;
using LitJson;
using script.loginRegister;
using UnityEngine;
using UnityEngine.Networking;
using System;

public class BoardBlockGen
{
    public static bool qianDangShui = true;
    public static bool houDangShui = false;
    public static int frontHegiht;
    public static int backHegiht;
    public static int leftExc;
    public static int rightExt;
    public static int frontExt;
    public static int backExt;
    public static int frontID;
    public static int backID;

    public static float thicknes = 0.045f;
    public static float offset = 0.02f;

    static Vector2[] frontProfile = null;
    static Vector2[] backProfile = null;
    static Vector2[] dingxianProfile = null;
    static Vector2[] jiaoxianProfile = null;
    static List<Vector2[]> pathPolygon = new List<Vector2[]>();
    static List<List<Vector3>> pathPolygon3d = new List<List<Vector3>>();
    static List<List<Vector3>> allPointList = new List<List<Vector3>>();
    static Vector3[] houDangShuiPath = null;
    static bool mirrorProfile = false;
    /// <summary>
    /// Loaded once, when the class is first used. Each Gen coroutine instantiates its own copy, so
    /// setting a texture for one trim leaves this asset and other trims unchanged.
    /// </summary>
    static Material material = Resources.Load<Material>("Materials/Plane");

    //顶线的名字
    static string dingxianModelName = "_顶线";
    //脚线的名字
    static string jiaoxianModelName = "_脚线";

    //找到柜子
    static GameObject selectObj = null;

    /// <summary>
    /// Decides which profile field GetSectionFront fills and which placement branch CreateTopLine
    /// takes. It keeps the last value passed to OnDangShuiSelected.
    /// </summary>
    public static AttrType attrType;
    public static void OnDangShuiSelected(MessageDef.OnTaimainData arg)
    {
        attrType = arg.arg_type;
    }

    /// <summary>
    /// Holds the result of the latest successful download and is kept across calls. GetSectionFront
    /// may assign it again on a later call whose response code is not "200".
    /// </summary>
    static Vector2[] profileOut = null;
    /// <summary>
    /// 顶线
    /// </summary>
    /// <param name="matTex"></param>
    /// <returns></returns>    
    public static IEnumerator GenDingXianCoroutine(Texture2D matTex)
    {
        Material mat = GameObject.Instantiate(material);
        mat.mainTexture = matTex;

        // The download runs inside this coroutine and may fill dingxianProfile. That happens
        // only when attrType is dingxian or jiaoxian; otherwise nothing is built.
        dingxianProfile = null;
        yield return GetSectionFront(UILoftStyle.profileId);
        Vector2[] profile = dingxianProfile;
        // An empty array still passes this check. When the profile file fails to download,
        // GetSectionFront stores a zero-length profile, not null.
        if (profile == null)
            yield break;

        selectObj = null;
        // FindGameObject leaves selectObj unchanged when nothing matches, so it is reset to null
        // just before.
        FindGameObject(OverrideModelToolPlaneController.instance.pTool.current, "顶板");

        if (selectObj != null)
        {
            // Unity defers Destroy to the end of the frame, so the child count and indices don't
            // shift while this loop runs.
            for (int j = 0; j < OverrideModelToolPlaneController.instance.pTool.current.transform.childCount; j++)
            {
                if (OverrideModelToolPlaneController.instance.pTool.current.transform.GetChild(j).name.Contains(dingxianModelName))
                {
                    //如果存在就删除
                    GameObject.Destroy(OverrideModelToolPlaneController.instance.pTool.current.transform.GetChild(j).gameObject);
                }
            }

            OneSubModels oneSubModel = ClosetTools.ClosetDicString[selectObj];

            List<Vector3> ports = new List<Vector3>();
            List<Vector2> points = oneSubModel.subModels[0].points;

            // Half the board thickness. The dingxian branch of CreateTopLine places the mesh at
            // the board's position and doesn't read this value.
            float thick = oneSubModel.subModels[0].thickness / 2f;

            // TuoDongDIY.state picks which edges of the outline the trim follows; see AgainstWall.
            AgainstWall(TuoDongDIY.state, points, ports);

            CreateTopLine(new ClosetTopLine(OverrideModelToolPlaneController.instance.pTool.current,
                selectObj,
                thick,
                ports,
                profile,
                mat,
                LayerMask.NameToLayer("Closet"),
                "ClosetDingXian",
                dingxianModelName));
        }

        // Cleared so no later call reads this download.
        dingxianProfile = null;
    }

    /// <summary>
    /// 脚线的build
    /// </summary>
    /// <param name="matTex"></param>
    /// <returns></returns>
    public static IEnumerator GenJiaoXianCoroutine(Texture2D matTex)
    {
        Material mat = GameObject.Instantiate(material);
        mat.mainTexture = matTex;

        // Both coroutines write, read and clear dingxianProfile, so one running while the other is
        // waiting on its download can see or clear the other's profile.
        dingxianProfile = null;
        // Base trim reads the same field as top trim.
        yield return GetSectionFront(UILoftStyle.profileId);
        Vector2[] profile = dingxianProfile;
        if (profile == null)
            yield break;

        Dictionary<GameObject, GameObject> pairDict = new Dictionary<GameObject, GameObject>();
        selectObj = null;
        FindGameObject(OverrideModelToolPlaneController.instance.pTool.current, "底板");
        if (selectObj != null)
        {
            for (int j = 0; j < OverrideModelToolPlaneController.instance.pTool.current.transform.childCount; j++)
            {
                if (OverrideModelToolPlaneController.instance.pTool.current.transform.GetChild(j).name.Contains(jiaoxianModelName))
                {
                    //如果存在就删除
                    GameObject.Destroy(OverrideModelToolPlaneController.instance.pTool.current.transform.GetChild(j).gameObject);
                }
            }

            OneSubModels oneSubModel = ClosetTools.ClosetDicString[selectObj];

            List<Vector3> ports = new List<Vector3>();
            List<Vector2> points = oneSubModel.subModels[0].points;

            // This local hides the static field of the same name. It becomes the vertical shift
            // that CreateTopLine applies to base trim.
            float offset = 0f;
            foreach (UIEditorAttrPanelDataItem item in oneSubModel.parentModel.parameters.Values)
            {
                // The "离地" value is divided by 1000 and negated: "100" gives -0.1, which puts the
                // trim 0.1 below the board's origin. If several items match, the last one wins; if
                // none match, the offset stays 0. float.Parse throws on text that isn't a number.
                if (item.displayName == "离地")
                {
                    offset = -float.Parse(item.value) / 1000;
                }
            }

            // The path is always a full closed loop here, whatever TuoDongDIY.state is. Every
            // point is divided by 1000 and laid at y 0, and the first point is then appended to
            // close the loop.
            foreach (var point in points)
            {
                ports.Add(new Vector3(point.x / 1000, 0, point.y / 1000));
            }

            ports.Add(ports[0]);
            // Reversing after closing keeps the loop closed but runs it backwards. For an outline
            // A, B, C, the list becomes A, B, C, A and then A, C, B, A.
            ports.Reverse();

            CreateTopLine(new ClosetTopLine(OverrideModelToolPlaneController.instance.pTool.current,
                selectObj,
                offset,
                ports,
                profile,
                mat,
                LayerMask.NameToLayer("Closet"),
                "ClosetJiaoXian",
                jiaoxianModelName));
        }

        dingxianProfile = null;
    }

    /// <summary>
    /// Sweeps the profile along the path with Vector3.up as the up reference, then sets colliders,
    /// layer, tag, name, position and parent. The argument only carries the inputs. A new
    /// ClosetTopLine added to the mesh object receives its fields, so the trim keeps what it was
    /// built from.
    /// </summary>
    private static void CreateTopLine(ClosetTopLine closetTopLine)
    {
        //根据路径和型材创建模型
        GameObject geo = MeshGenerator.T_LoftingForDJT(
            closetTopLine.path.ToArray(),
            closetTopLine.profile,
            closetTopLine._mat,
            Vector3.up, "t_mesh");

        // Smoothing runs as a coroutine through SystemEvt, so it may finish in a later frame,
        // after this method has returned.
        SystemEvt.StartCoroutineAction(MeshGenerator.SmoothMesh(geo.GetComponent<MeshFilter>().mesh, 45f));

        MeshCollider meshCollider = geo.AddComponent<MeshCollider>();
        meshCollider.sharedMesh = geo.GetComponent<MeshFilter>().sharedMesh;

        //设置层级
        geo.layer = closetTopLine.layer;
        geo.tag = closetTopLine._tag;
        geo.name = closetTopLine.closet.name + closetTopLine._name;

        // The branch follows attrType at this moment, not which coroutine made the call. Top trim
        // sits at the board's world position. Base trim is shifted in y by dingBanThickness, which
        // for base trim holds the negated "离地" value.
        switch (attrType)
        {
            case AttrType.dingxian:
                geo.transform.position = closetTopLine.dingBan.transform.position;
                break;
            case AttrType.jiaoxian:
                Vector3 position = closetTopLine.dingBan.transform.position;
                geo.transform.position = new Vector3(position.x, position.y+ closetTopLine.dingBanThickness, position.z);
                break;
            default:
                break;
        }

        // SetParent keeps the world position set above. The rotation is then matched to the
        // closet's rotation.
        geo.transform.SetParent(closetTopLine.closet.transform);
        geo.transform.eulerAngles = closetTopLine.closet.transform.eulerAngles;
        geo.AddComponent<BoxCollider>();

        // The component receives the same path list and profile array references as the carrier,
        // not copies of them.
        ClosetTopLine comp =  geo.AddComponent<ClosetTopLine>();

        comp.closet =  closetTopLine.closet;
        comp.dingBan =closetTopLine.dingBan;
        comp.dingBanThickness = closetTopLine.dingBanThickness;
        comp.path =  closetTopLine.path;
        comp.profile =  closetTopLine.profile;
        comp._mat =  closetTopLine._mat;
        comp.layer = closetTopLine.layer;
        comp._tag = closetTopLine._tag;
        comp._name = closetTopLine._name;

    }

    /// <summary>
    /// Walks the subtree depth-first, checking each child's name before its descendants, and writes
    /// a match to selectObj. The return ends only the current level, so the caller's loop keeps
    /// going, and a later match elsewhere replaces an earlier one.
    /// </summary>
    private static void FindGameObject(GameObject obj, string name)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            if (obj.transform.GetChild(i).gameObject.name.Contains(name))
            {
                selectObj = obj.transform.GetChild(i).gameObject;
                return;
            }

            if (obj.transform.GetChild(i).childCount > 0)
                FindGameObject(obj.transform.GetChild(i).gameObject, name);

        }
    }

    /// <summary>
    /// 获取截面
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private static IEnumerator GetSectionFront(string id)
    {
        // The request combines goods_info, the profile id and the login token. Headers are added
        // by CommonUtils.SendHead before sending.
        string url1 = IUrl._instance.goods_info + "&id=" + id + "&token=" + LoginSucces.tokens;

        var www = UnityWebRequest.Get(url1);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();

        // Replies without "code" and "data" in their text, or with a request error, leave every
        // profile field unchanged.
        if (www.isDone && www.error == null && www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
        {
            JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);
            if (jsonData["code"].ToString() == "200")
            {
                List<Vector3> temp = new List<Vector3>();
                // The loop waits here until the profile file has downloaded. On error, temp stays
                // empty and the result is a zero-length profile.
                WWW www1 = new WWW(jsonData["data"]["file"].ToString());
                while (!www1.isDone) ;
                if (www1.isDone && www1.error == null)
                {
                    temp = RegainModel.SaveAssets(www1.bytes);
                }

                profileOut = new Vector2[temp.Count];
                for (int ii = 0; ii < temp.Count; ii++)
                {
                    // Keeps the x and z of each point as the 2D profile and drops y: (0.02, 0.5,
                    // 0.03) becomes (0.02, 0.03).
                    profileOut[ii] = new Vector2(temp[ii].x, temp[ii].z);
                }
                switch (attrType)
                {
                    case AttrType.frontWater:
                        frontProfile = profileOut;
                        break;
                    case AttrType.backWater:
                        backProfile = profileOut;
                        break;
                    case AttrType.dingxian:
                    case AttrType.jiaoxian:
                        dingxianProfile = profileOut;
                        break;
                    default:
                        break;
                }
                // Ends here so the fallback switch below is skipped after a "200" reply.
                yield break;
            }

            // Reached when the code is not "200". The field chosen by attrType then gets whatever
            // profileOut holds from an earlier call, or null if there was none.
            switch (attrType)
            {
                case AttrType.frontWater:
                    frontProfile = profileOut;
                    break;
                case AttrType.backWater:
                    backProfile = profileOut;
                    break;
                case AttrType.dingxian:
                case AttrType.jiaoxian:
                    dingxianProfile = profileOut;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Appends outline points, divided by 1000 and laid at y 0, to useList and returns it; state
    /// picks the edges. With points P0 to P3: state 0 gives P0, P1, P2, P3, P0 (closed); 1 gives
    /// P3, P0, P1, P2; 2 gives P3, P0, P1 (two edges meeting at P0, so at least two points are
    /// needed); 3 gives P0, P1, P2. Any other state adds nothing.
    /// </summary>
    private static List<Vector3> AgainstWall(int state, List<Vector2> points, List<Vector3> useList)
    {
        if (state == 0)
        {
            foreach (var point in points)
            {
                useList.Add(new Vector3(point.x / 1000f, 0f, point.y / 1000f));
            }
            useList.Add(useList[0]);
        }
        else if (state == 1)
        {
            useList.Add(new Vector3(points[points.Count - 1].x / 1000f, 0f, points[points.Count - 1].y / 1000f));
            for (var i = 0; i < points.Count - 1; i++)
            {
                useList.Add(new Vector3(points[i].x / 1000f, 0f, points[i].y / 1000f));
            }
        }
        else if (state == 2)
        {
            useList.Add(new Vector3(points[points.Count - 1].x / 1000f, 0f, points[points.Count - 1].y / 1000f));
            useList.Add(new Vector3(points[0].x / 1000f, 0f, points[0].y / 1000f));
            useList.Add(new Vector3(points[1].x / 1000f, 0f, points[1].y / 1000f));
        }
        else if (state == 3)
        {
            for (var i = 0; i < points.Count - 1; i++)
            {
                useList.Add(new Vector3(points[i].x / 1000f, 0f, points[i].y / 1000f));
            }
        }
        return useList;

    }
}

/// <summary>
/// Holds the inputs of one trim build: closet, board, a vertical value, path, profile, material,
/// layer, tag and name suffix. The Gen coroutines create it with new only as the argument for
/// CreateTopLine. The instance added to the trim object holds the copied fields.
/// </summary>
public class ClosetTopLine : MonoBehaviour
{
    public GameObject closet;
    public GameObject dingBan;
    /// <summary>
    /// Holds half the board thickness for top trim and the negated "离地" offset for base trim.
    /// </summary>
    public float dingBanThickness;
    public List<Vector3> path = new List<Vector3>();
    public Vector2[] profile;
    public Material _mat;
    public int layer;
    public string _tag;
    public string _name;

    /// <summary>
    /// AddComponent makes the component through this one; CreateTopLine then copies the build inputs in.
    /// </summary>
    public ClosetTopLine()
    {
    }

    public ClosetTopLine(GameObject _closet, GameObject _dingBan,float _dingBanThickness, List<Vector3> _path, Vector2[] _profile, Material mat, int _layer, string tag, string name)
    {
        closet = _closet;
        dingBan = _dingBan;
        dingBanThickness = _dingBanThickness;
        path = _path;
        profile = _profile;
        _mat = mat;
        layer = _layer;
        _tag = tag;
        _name = name;
    }

    /// <summary>
    /// Copies every field. The path list and profile array are shared with the source, not
    /// duplicated.
    /// </summary>
    public ClosetTopLine(ClosetTopLine closetTopLine)
    {
        closet = closetTopLine.closet;
        dingBan = closetTopLine.dingBan;
        dingBanThickness = closetTopLine.dingBanThickness;
        path = closetTopLine.path;
        profile = closetTopLine.profile;
        _mat = closetTopLine._mat;
        layer = closetTopLine.layer;
        _tag = closetTopLine._tag;
        _name = closetTopLine._name;
    }
}
