/*
 * Manages a background image laid on a plane below ground level, plus a scale ruler prefab, using
 * only static state. CreatePlane opens the UILMTBtnPanel with the texture. Init lazily builds the
 * plane and the ruler, textures the plane, sizes it from the pixel dimensions, and subscribes
 * SetHideCopyCAD to InputEvt.updateEvt. SetScale reads both objects, so Init must have run first.
 * DelCopyCAD destroys both objects and unsubscribes.
 */
using System.Collections;
using UnityEngine;

public class LinMoTuMgr
{
    public static GameObject copyCAD;
    public static GameObject scale;
    public static bool isCadVisoal = true;
    public static bool AutoOrManual;
    public static mCopyType mCopy = mCopyType.CLOSE;

    public enum mCopyType
    {
        COPY, CLOSE
    }

    /// <summary>
    /// 创建底图
    /// </summary>
    /// <param name="tex"></param>
    /// 
    public static void CreatePlane(Texture2D tex)
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UILMTBtnPanel, new UILMTBtnPanelData(tex));
        CommInter.OnCloseWindow(EnumList.PanelName.UIWelcomePanel);
    }

    public static void Init(Texture2D tex, bool method)
    {
        CommonUtils.SmallPanelState("UIComm/linmotu");//发送二维模式的状态
        MessageInterface<MessageDef.OnRulerScale>.Dispatch(new MessageDef.OnRulerScale() { m_ison = true });
        Vector3 camPos = Camera.main.transform.position;

        // Creation and subscription happen together only when no plane exists, so repeated Init
        // calls reuse it and never add a second update handler.
        if (!copyCAD)
        {
            copyCAD = GameObject.CreatePrimitive(PrimitiveType.Plane);
            copyCAD.transform.position = new Vector3(camPos.x, -0.1f, camPos.z);
            copyCAD.transform.localScale = Vector3.one;
            copyCAD.transform.eulerAngles = new Vector3(0, 180, 0);
            copyCAD.name = "copyCAD";
            copyCAD.layer = LyMgr.L_Auxiliary;
            mCopy = LinMoTuMgr.mCopyType.COPY;
            InputEvt.updateEvt += SetHideCopyCAD;
        }

        if (!scale)
        {
            scale = GameObject.Instantiate(Resources.Load<GameObject>("CopyCAD/Scale"));
            Resources.UnloadUnusedAssets();
            scale.transform.position = new Vector3(camPos.x, 4, camPos.z);
        }
        AutoOrManual = method;
        copyCAD.GetComponent<Renderer>().material.mainTexture = tex;
        Vector2 texture = new Vector2(tex.width, tex.height);
        // A Unity plane primitive is 10 units across at scale 1, so 1000 pixels map to 10 units; a
        // 2000 x 1000 texture gives scale (2, 1, 1), which is a 20 x 10 unit plane.
        copyCAD.transform.localScale = new Vector3(texture.x / 1000f, 1, texture.y / 1000f);
    }

    public static void DelCopyCAD()
    {
        if (copyCAD)
        {
            GameObject.Destroy(copyCAD);
        }
        // Destroy is deferred to the end of the frame, so the field is cleared right away; scale
        // keeps a destroyed reference, which Unity's bool check treats as false.
        copyCAD = null;

        if (scale)
        {
            GameObject.DestroyImmediate(scale);
        }
        InputEvt.updateEvt -= SetHideCopyCAD;
    }

    public static void ScaleSetActive(bool b)
    {
        if (scale)
        {
            scale.gameObject.SetActive(b);
        }
    }

    public static void SetScale(int lentgh)
    {
        // Worked example: lentgh 2000 gives temp 2. With the plane at (2, 1, 1) and the ruler's
        // scale child at x = 1, the result is (4, 2, 2). Then n = max(2, 4) * 10 / 2 + 3 = 23,
        // which is half the longer side plus a margin of 3.
        float temp = (float)lentgh / 1000;
        copyCAD.transform.localScale = copyCAD.transform.localScale * temp / scale.transform.Find("scale").localScale.x;
        float n = (Mathf.Max(copyCAD.transform.localScale.z, copyCAD.transform.localScale.x) * 10 / 2) + 3;
        Vector3 m_pos = copyCAD.transform.position;
        SystemEvt.StartCoroutineAction(SmoothMoveMainCamera(m_pos, n, .4f));
    }

    public static IEnumerator SmoothMoveMainCamera(Vector3 pos, float orthographicSize, float deltaTime)
    {
        // The camera moves at constant speed to cover the gap in deltaTime seconds, and stops once
        // it is within 0.04 of the target in x and z.
        Vector2 camPos = new Vector2((pos.x - Camera.main.transform.position.x), (pos.z - Camera.main.transform.position.z));
        Cam.SetOrthoSize(orthographicSize);
        // For example, a gap of 8 units with deltaTime 0.4 gives 20 units per second. MoveTowards
        // never overshoots, and the loop is skipped if the camera is already within 0.04.
        Vector2 movePerTime = camPos / deltaTime;
        while (new Vector2(Camera.main.transform.position.x - pos.x, Camera.main.transform.position.z - pos.z).magnitude > 0.04f)
        {
            Vector3 cur = Camera.main.transform.position;
            Vector3 target = new Vector3(pos.x, cur.y, pos.z);
            Camera.main.transform.position = Vector3.MoveTowards(cur, target, movePerTime.magnitude * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// 改变地面的透明度
    /// </summary>
    /// <param name="color"></param>
    public static void SetFloorTransparent(Color color)
    {
        // Any alpha other than exactly 1 selects the transparent material. Each floor keeps its
        // texture and old RGB and takes only the alpha, so (0.8, 0.8, 0.8, 1) with alpha 0.5
        // becomes (0.8, 0.8, 0.8, 0.5).
        if (color.a != 1)
        {
            foreach (var plane in HouseMng.floorObjs)
            {
                MeshRenderer _mRender = plane.Value.GetComponent<MeshRenderer>();

                Texture _map = _mRender.material.mainTexture;
                Color _oldColor = _mRender.material.color;

                _mRender.material = Singleton<MatsUtil>.Instance.StdMatTrans;
                _mRender.material.mainTexture = _map;

                color.r = _oldColor.r;
                color.g = _oldColor.g;
                color.b = _oldColor.b;
                _mRender.material.color = color;
            }
        }
        else
        {
            foreach (var plane in HouseMng.floorObjs)
            {
                MeshRenderer _mRender = plane.Value.GetComponent<MeshRenderer>();

                Texture _map = _mRender.material.mainTexture;

                // Only the texture is carried onto StdMat in this branch.
                _mRender.material = Singleton<MatsUtil>.Instance.StdMat;
                _mRender.material.mainTexture = _map;
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 当画布一切换视图就隐藏或显示线墨图片
    /// </summary>
    public static void SetHideCopyCAD()
    {
        if (copyCAD)
        {
            // The image is shown only in the 2D plan view (the old ViewMode.ThreeD value) with
            // isCadVisoal set. This runs on every update while subscribed.
            if (EnumList.viewMode != EnumList.ViewType.TwoD || !isCadVisoal)
            {
                copyCAD.SetActive(false);
            }
            else
            {
                copyCAD.SetActive(true);
            }
        }
    }

}
