/*
 * A persistent component that lends its coroutine calls to other code through static delegates,
 * which Awake fills. It forwards Update and LateUpdate to InputEvt and polls the login token
 * status every five seconds. InitManager must run after Awake: it creates the ground collider,
 * prepares the camera, reads data, registers input, command and message handlers, and starts the
 * skybox coroutine through StartCoroutineAction. Models, Earth and Auxilirays create their scene
 * objects on first access.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 系统全局事件类
/// </summary>
public class SystemEvt : MonoBehaviour
{
    /// <summary>
    /// Until a SystemEvt has woken, these delegates are null and invoking them throws. Each
    /// instance adds its handler with +=, so two instances would both run a call.
    /// </summary>
    public static System.Action<System.Collections.IEnumerator> StartCoroutineAction;

    public static System.Action<System.Collections.IEnumerator> StopCorouttineAction;

    /// <summary>
    /// For a multicast delegate, the caller receives the Coroutine from the last handler added.
    /// </summary>
    public static StartCoroutineDelegate StartCoroutineCorouDelgate;

    public static System.Action<UnityEngine.Coroutine> StopCoroutineCorouDelgate;

    static MonoBehaviour texCorou;

    /// <summary>
    /// 开始协程事件回调
    /// </summary>
    public void StartFun(System.Collections.IEnumerator Function)
    {
        if (Function != null)
        {
            StartCoroutine(Function);
        } 
    }

    /// <summary>
    /// 停止协程事件回调
    /// </summary>
    public void StopFun(System.Collections.IEnumerator Function)
    {
        if (Function != null)
        {
            // StopCoroutine with an enumerator stops only a coroutine started with that same
            // enumerator instance.
            StopCoroutine(Function);
        }
    }

    private UnityEngine.Coroutine StartCoroutineFuncCorou(System.Collections.IEnumerator function)
    {
        return StartCoroutine(function);
    }

    private void StopCoroutineFuncCorou(UnityEngine.Coroutine coro)
    {
        if (coro != null)
        {
            StopCoroutine(coro);
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        StartCoroutineAction += StartFun;
        StopCorouttineAction += StopFun;
        StartCoroutineCorouDelgate += StartCoroutineFuncCorou;
        StopCoroutineCorouDelgate += StopCoroutineFuncCorou;

    }

    void Start()
    {
        // Clean.CleanScenes is added with +=, so each Start adds one more subscription.
        CleanData += Clean.CleanScenes;
        StartCoroutine(StateUpdate());

    }

    public static System.Action CleanData;

    void Update()
    {
        // Input is polled once per frame here, and the late event fires after all Update calls.
        InputEvt.Update();
    }

    void LateUpdate() {
        InputEvt.lateUpdataEve?.Invoke();
    }

    public static void InitManager()
    {
        // Reading Earth creates the ground collider on first use.
        Earth.SetActive(true);

        Cam.InitMgr();

        // EventRegister below sets DrawGridEvt again, so DrawHouseUnit.Instance.DrawGrid is the
        // value left after InitManager.
        UFrame.DrawGridEvt = Grid.DrawGrid;

        ReadJSON.GetData();

        EventRegister();

        StartCoroutineAction(Singleton<SaveModelTexture>.Instance.SaveSkybox());
    }

    private static void EventRegister()
    {
        UFrame.DrawGridEvt = DrawHouseUnit.Instance.DrawGrid;
        UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;

        CommandEvent.RevokeEvnet += CollectCommandManager.RevokeCommand;
        CommandEvent.RecoveryEvnet += CollectCommandManager.RecoveryCommand;
        InputEvt.LeftMouseBtnDown += SelecteUtil.UnSelectCheck;
        InputEvt.Key_Delete_Down += SelecteUtil.DeleteSelected;
        InputEvt.updateEvt += OperateTool.FirstSort;

        // These handlers receive the messages that MatChangeComm.SetAttribute and SetWidth
        // dispatch on undo and redo.
        MessageInterface<MessageDef.OnReMaterial>.msgHandler += HouseDeco.OnTexChangge;
        MessageInterface<MessageDef.IsCommTexture>.msgHandler += HouseDeco.OnTexItemClick;
        MessageInterface<MessageDef.OnEditorFloorTile>.msgHandler += HouseDeco.OnTilePropertyChange;
        MessageInterface<MessageDef.OnEditorWidthTile>.msgHandler += HouseDeco.OnTileWidthChange;

        InputEvt.LeftMouseBtnDown += HouseDeco._LeftMouseButtonDown;
        InputEvt.LeftMouseBtnUp += HouseDeco._LeftMouseButtonUp;
    }

    #region 保存的物体
    static Transform models;
    internal static Transform Models
    {
        get
        {
            // The root is created inactive, so anything placed under it stays hidden.
            if (models == null)
            {
                models = new GameObject("models").transform;
                models.gameObject.SetActive(false);
            }
            return models;
        }
    }

    #endregion
    static GameObject earth;
    public static GameObject Earth
    {
        get
        {
            if (earth == null)
            {
                // A BoxCollider of default unit size, scaled here, spans 1000 by 1000 units and
                // sits 0.1 below the origin on the floor layer.
                earth = new GameObject("Earth") { tag = "earth", layer = LyMgr.L_FloorLayer };
                earth.transform.position = new Vector3(0, -0.1f, 0);
                earth.transform.localScale = new Vector3(1000, 0.0001f, 1000);
                earth.AddComponent<BoxCollider>();
            }
            return earth;
        }
    }

    static Transform auxilirays;
    public static Transform Auxilirays
    {
        get
        {
            if (auxilirays == null)
            {
                auxilirays = new GameObject("Auxilirays").transform;
            }
            return auxilirays.transform;
        }
    }
    #region 获取登录抢单状态
    private bool isTaken = false;

    IEnumerator StateUpdate()
    {
        while (true)
        {
            //以高频率去获取订单账号状态失败，导致订单被网页抢走,锁单频率
            yield return new WaitForSeconds(5);
            // With no login token yet, the poll is skipped and tried again five seconds later.
            if (string.IsNullOrEmpty(script.loginRegister.LoginSucces.tokens)) continue;
            UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.tokenExam +
                "&token=" + script.loginRegister.LoginSucces.tokens + "&type=" + 0);
            CommonUtils.SendHead(www);

            yield return www.SendWebRequest();
            if (www.isDone)
            {
                if (www.error == null)
                {
                    JsonData srclist;
                    try
                    {
                        // A reply that is not valid JSON, or lacks "code", is dropped, and the
                        // loop waits for the next poll.
                        srclist = JsonMapper.ToObject(www.downloadHandler.text);
                    }
                    catch (JsonException)
                    {
                        continue;
                    }
                    if (!ReadJSON.ContainsKey(srclist, "code")) continue;
                    // Code 200 updates isTaken from "result", code 103 opens UIStateConfirm, and
                    // any other code is ignored.
                    if (srclist["code"].ToString() == "200")
                    {
                        isTaken = (bool)srclist["result"];
                    }
                    else if (srclist["code"].ToString() == "103")
                    {
                        CommInter.OnOpenWindow(EnumList.PanelName.UIStateConfirm, new UIStateData());
                    }
                }
            }
               
        }
    }
    #endregion
}
