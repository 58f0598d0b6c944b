/*
 * Runs the login window. It wires every input, toggle and button on the login or register panel,
 * posts login and registration forms, and loads the Main scene after a successful login. OnInit is
 * the entry point for either panel: it attaches a KeyTabCtr to each control, subscribes KeyCtr to
 * the per-frame input event, and routes clicks by object name through ButtonManager. Each panel
 * switch strips the navigation components from the panel being left and updates
 * EnumList.m_EngineState. KeyCtr uses that state to decide which panel Tab and Enter act on.
 * Remembered credentials live in PlayerPrefs under the input names, plus an "auto" flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Loxodon.Framework.Binding;
using Loxodon.Framework.Views;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILogin : Window
{
    #region 登录信息
    public Transform loginPanel;
    public Transform registerPanel;
    protected InputField user;
    protected InputField pass;
    protected InputField Rpass;
    /// <summary>
    /// Each holds the Tab handler of one KeyTabCtr on the matching panel and is invoked by KeyCtr.
    /// AddListen fills each one only while it is null.
    /// </summary>
    public Action LoginTabCt;
    public Action RegisterTabCtr;
    private enum SavePass
    {
        YES,
        NO
    }
    public enum KeyDown
    {
        yes,
        no
    }
    private enum UIType
    {
        input,
        toggle,
        button
    }
    /// <summary>
    /// Static, so the save-password choice outlives this window instance; SaveUPass reads it at
    /// login.
    /// </summary>
    static SavePass _save = SavePass.NO;
    public RawImage m_loginSp;
    public RawImage m_registerSp;
    protected override void Start()
    {
        base.Start();
        // Connectivity is probed as a coroutine while the rest of setup continues.
        SystemEvt.StartCoroutineAction(PNet());

        #region 获取信息
        Singleton<AppUpdate>.Instance.NewVersionCheck();
        #endregion

        // Requires a child at path "Login/Pass"; Update toggles its interactability.
        pwd = transform.Find("Login/Pass").GetComponent<InputField>();
        // Starts on the login panel, which also slides the register panel out.
        OnInit(loginPanel, EnumList.EngineType.LOGIN);

        SystemEvt.StartCoroutineAction(FunctionInterFace.GetAdSpList(IUrl._instance.advertisingSpace + "soft&position=login",13,m_loginSp,m_registerSp));

        // Clicking either ad image calls OnUserSurvey, whose body is empty.
        m_loginSp.GetComponent<Button>().onClick.AddListener(() => {

            OnUserSurvey();
        });
        m_registerSp.GetComponent<Button>().onClick.AddListener(() => {
            OnUserSurvey();
        });

        UILoginVM viewModel = new UILoginVM();
        this.BindingContext().DataContext = viewModel;

        // continueBtn sits on ConfirmPanel, which appears on login code 103. It resends the
        // current credentials with type 1.
        continueBtn.onClick.AddListener(() =>
        {
            ForceLogin(1);
        });

        exitBtn.onClick.AddListener(CloseConfirm);
    }

    private void OnUserSurvey()
    {
    }

    /// <summary>
    /// True until the first SetToggleValue call, so the save-password toggle is restored from
    /// PlayerPrefs only once per window.
    /// </summary>
    bool is_frist = true;
    //返回，登录注册切换
    public void OnInit(Transform trans, EnumList.EngineType type)
    {
        UILoginVM.MoveOut(type, registerPanel);

        // Removing before adding leaves exactly one subscription, however many times OnInit runs
        // on panel switches.
        InputEvt.updateEvt -= KeyCtr;
        InputEvt.updateEvt += KeyCtr;

        InputField[] inputs = trans.GetComponentsInChildren<InputField>();
        // Array covariance lets the typed arrays pass as object[], so one AddListen loop handles
        // all three control kinds.
        object[] objs = inputs;
        AddListen(objs, UIType.input, type);

        var toggles = trans.GetComponentsInChildren<Toggle>();
        objs = toggles;
        AddListen(objs, UIType.toggle, type);

        var buttons = trans.GetComponentsInChildren<Button>();
        objs = buttons;
        AddListen(objs, UIType.button, type);
    }

    private void AddListen(object[] obj, UIType type, EnumList.EngineType eType)
    {
        foreach (var item in obj)
        {
            switch (type)
            {
                case UIType.input:
                    var input = (InputField)item;
                    if (!input.GetComponent<KeyTabCtr>())
                    {
                        input.gameObject.AddComponent<KeyTabCtr>();
                    }

                    // Only the first input found binds the action, since later inputs see it
                    // non-null. One handler is enough because every KeyTabCtr acts on the shared
                    // Controller state and the EventSystem selection.
                    if (LoginTabCt == null && EnumList.m_EngineState == EnumList.EngineType.LOGIN)
                    {
                        LoginTabCt += input.GetComponent<KeyTabCtr>().LoginTabCt;
                    }
                    else if (RegisterTabCtr == null && EnumList.m_EngineState == EnumList.EngineType.REGISTER)
                    {
                        // Entering the register panel clears the previous candidate and restarts
                        // navigation downward.
                        script.loginRegister.Controller.next = null;
                        script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.down;
                        RegisterTabCtr += input.GetComponent<KeyTabCtr>().RegisterTabCtr;
                    }

                    GetInputUI(input, eType);
                    break;
                case UIType.toggle:
                    var _toggle = (Toggle)item;
                    if (!_toggle.GetComponent<KeyTabCtr>())
                    {
                        _toggle.gameObject.AddComponent<KeyTabCtr>();
                    }
                    SetToggleValue(_toggle);
                    // Clearing listeners before adding keeps handlers from stacking when a panel
                    // is initialised again.
                    _toggle.onValueChanged.RemoveAllListeners();
                    _toggle.onValueChanged.AddListener(delegate
                    {
                        ToggleManager(_toggle);
                    });
                    break;
                case UIType.button:
                    var _button = (Button)item;
                    if (!_button.GetComponent<KeyTabCtr>())
                    {
                        _button.gameObject.AddComponent<KeyTabCtr>();
                    }

                    _button.onClick.RemoveAllListeners();
                    _button.onClick.AddListener(delegate
                    {
                        ButtonManager(_button, eType);
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Only the toggle named "SavePass" is handled; other toggles change nothing.
    /// </summary>
    private void ToggleManager(Toggle tog)
    {

        switch (tog.name)
        {
            case "SavePass":
                if (tog.isOn)
                {
                    _save = SavePass.YES;
                }
                else
                {
                    _save = SavePass.NO;
                }
                break;
        }
    }

    private void SetToggleValue(Toggle tog)
    {
        if (is_frist)
        {
            if (PlayerPrefs.HasKey("auto") && PlayerPrefs.GetString("auto") == "1")
            {
                tog.isOn = true;
                _save = SavePass.YES;
            }
            else
            {
                tog.isOn = false;
                _save = SavePass.NO;
            }
        }
        is_frist = false;
    }

    /// <summary>
    /// Dispatches by GameObject name, so buttons must keep exactly these names to stay connected.
    /// </summary>
    private void ButtonManager(Button _button, EnumList.EngineType eType)
    {
        switch (_button.name)
        {
            case "Register":
                // eType is the panel the button was wired on. On the login panel, "Register" opens
                // the register panel; on the register panel, it submits the form.
                if (eType == EnumList.EngineType.LOGIN)
                {
                    AppInitScript.Instance.ReportView("登录_注册");
                    UILoginVM.OnTweenEnter(registerPanel, 0.5f);
                    // Navigation components are removed from the panel being left before the other
                    // panel is wired.
                    DelKeyTacCtr(loginPanel);
                    EnumList.m_EngineState = EnumList.EngineType.REGISTER;
                    script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.down;
                    OnInit(registerPanel, EnumList.EngineType.REGISTER);
                }
                else
                {
                    AppInitScript.Instance.ReportView("注册_注册");
                    Register();
                    // Clearing oldObj stops the next Tab press from trying to un-tint a control on
                    // the other panel.
                    script.loginRegister.Controller.oldObj = null;
                }
                break;
            case "help":
                AppInitScript.Instance.ReportView("帮助");
                break;
            case "Login":
                AppInitScript.Instance.ReportView("登录");
                LoginSet();
                break;
            case "fanhui":
                DelKeyTacCtr(registerPanel);
                ReturnToLogin(eType);
                script.loginRegister.Controller.oldObj = null;
                break;
        }
    }

    /// <summary>
    /// Acts only when leaving the register panel. Re-running OnInit on the login panel rewires its
    /// controls and refills saved credentials.
    /// </summary>
    private void ReturnToLogin(EnumList.EngineType eType)
    {
        if (eType == EnumList.EngineType.REGISTER)
        {
            UILoginVM.OnTweenExit(registerPanel, 0.5f, eType);
            EnumList.m_EngineState = EnumList.EngineType.LOGIN;
            script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.down;
            OnInit(loginPanel, EnumList.EngineType.LOGIN);
        }
    }

    private void Register()
    {
        if (InputLabel())
        {
            SystemEvt.StartCoroutineAction(RegisterToServer());
        }
    }

    /// <summary>
    /// Only a completed request without error is parsed. Code "200" shows a tip, waits one second
    /// and returns to the login panel; any other code shows the server's "show" text.
    /// </summary>
    private IEnumerator RegisterToServer()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("sign", "test sign");
        WWWForm form = new WWWForm();
        form.AddField("username", user.text);
        form.AddField("password", pass.text);
        form.AddField("password_confirm", Rpass.text);
        UnityWebRequest www = UnityWebRequest.Post(IUrl._instance.regin, form);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();

        if (www.isDone && www.error == null)
        {
            var jo = LitJson.JsonMapper.ToObject(www.downloadHandler.text);
            var msg = jo["show"];

            if (jo["code"].ToString() == "200")
            {
                CommonUtils.SetTips(true, "注册成功，返回登录");
                yield return new WaitForSeconds(1);
                ReturnToLogin(EnumList.EngineType.REGISTER);
            }
            else
            {
                CommonUtils.SetTips(true, msg.ToString());
            }
        }
    }



    /// <summary>
    /// A field left empty gives the empty-field tip. With pass "x" and Rpass "y", the result is the
    /// mismatch tip and false.
    /// </summary>
    private bool InputLabel()
    {
        if (user.gameObject && pass.gameObject && Rpass.gameObject &&
            user.text != String.Empty && pass.text != String.Empty &&
            Rpass.text != String.Empty)
        {
            if (pass.text == Rpass.text)
            {
                return true;
            }
            CommonUtils.SetTips(true, "前后密码不一样");
            return false;
        }
        CommonUtils.SetTips(true, "帐号/密码不能为空");
        return false;
    }

    private void DelKeyTacCtr(Transform trans)
    {
        var contr = trans.GetComponentsInChildren<KeyTabCtr>();
        foreach (var t in contr)
        {
            Destroy(t.gameObject.GetComponent<KeyTabCtr>());
        }
    }

    private void LoginSet()
    {
        if (GetTrue())
        {
            SystemEvt.StartCoroutineAction(Login(user.text, pass.text));
        }
        else
        {
            CommonUtils.SetTips(true, "帐号/密码不能为空");
            return;
        }
    }

    private bool GetTrue()
    {
        if (user.gameObject && pass.gameObject && user.text != String.Empty && pass.text != String.Empty)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set after the first successful login; it suppresses the in-progress tip on later attempts.
    /// </summary>
    bool isdone = false;
    private IEnumerator Login(string m_accountText, string m_passText, int type = 0)
    {
        string url = IUrl._instance.login;
        #region 信息汇总
        WWWForm form = new WWWForm();
        form.AddField("username", m_accountText);
        form.AddField("password", m_passText);
        form.AddField("type", type);
        #endregion
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        CommonUtils.SendHead(www);
        // The request has not been sent yet, so isDone is still false here. The tip therefore
        // depends only on isdone and appears after one frame.
        if (!www.isDone && !isdone)
        {
            yield return new WaitForEndOfFrame();
            CommonUtils.SetTips(true, "登录中...", true);
        }

        yield return www.SendWebRequest();

        if (www.isDone && www.error == null)
        {
            var jo = LitJson.JsonMapper.ToObject(www.downloadHandler.text);

            LitJson.JsonData msg;
            // The message text comes from "msg" when present, otherwise from "show".
            if (jo.ContainsKey("msg"))
            {
                msg = jo["msg"];
            }
            else
            {
                msg = jo["show"];
            }

            // Code 100 shows the message, 200 logs in, and 103 opens ConfirmPanel, whose continue
            // button retries through ForceLogin. Any other code does nothing.
            if (jo["code"].ToString() == "100")
            {
                CommonUtils.SetTips(true, msg.ToString());
            }
            else if (jo["code"].ToString() == "200")
            {
                script.loginRegister.LoginSucces.tokens = jo["pr_token"].ToString();
                // The state check lets the scene switch run once, even if two login requests
                // succeed.
                if (EnumList.m_EngineState != EnumList.EngineType.Main)
                {
                    EnumList.m_EngineState = EnumList.EngineType.Main;
                    // The keys are the input object names, which match what GetLocalValue reads
                    // back when the login panel is built.
                    SaveUPass(user.name, user.text);
                    SaveUPass(pass.name, pass.text);
                    CommonUtils.SetTips(true, "登录成功");
                    isdone = true;
                    SuccesInfo(jo);
                    yield return new WaitForSeconds(0.1f);
                    SceneManager.LoadScene("Main");
                    this.Dismiss(false);
                    // Unsubscribes KeyCtr so it stops reacting once the window is dismissed.
                    InputEvt.updateEvt -= KeyCtr;
                }
            }
            else if (jo["code"].ToString() == "103")
            {
                ConfirmPanel.SetActive(true);
            }
        }
        else
        {
            CommonUtils.SetTips(true, "请检查您的网络连接");
        }
    }

    void ForceLogin(int type)
    {
        string name = user.text;
        string password = pass.text;
        StartCoroutine(Login(name, password, type));
    }

    public GameObject ConfirmPanel;
    public Button continueBtn;
    public Button exitBtn;


    void CloseConfirm()
    {
        ConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// With SavePass on, the key "User" gets the typed name and "auto" becomes "1". With it off,
    /// only "auto" is set to "0"; old values stay stored, but GetLocalValue then ignores them.
    /// </summary>
    void SaveUPass(string key, string value)
    {
        switch (_save)
        {
            case SavePass.YES:
                PlayerPrefs.SetString(key, value);
                PlayerPrefs.SetString("auto", "1");
                break;
            case SavePass.NO:
                PlayerPrefs.SetString("auto", "0");
                break;
        }
    }

    /// <summary>
    /// uid is optional in the response, while pr_token is read unconditionally, as in Login.
    /// </summary>
    void SuccesInfo(LitJson.JsonData json)
    {
        if (ReadJSON.ContainsKey(json, "uid"))
        {
            script.loginRegister.LoginSucces.uid = json["uid"].ToString();
        }
        script.loginRegister.LoginSucces.tokens = json["pr_token"].ToString();
    }

    /// <summary>
    /// Inputs are recognised by name, and any other field is left unassigned. The register panel's
    /// fields replace user and pass, so Login and Register read whichever panel was initialised
    /// last.
    /// </summary>
    private void GetInputUI(InputField input, EnumList.EngineType eType)
    {
        switch (input.name)
        {
            case "User":
                user = input;
                input.text = GetLocalValue(input.name, eType);
                break;
            case "Pass":
                pass = input;
                input.text = GetLocalValue(input.name, eType);
                break;
            case "Rpass":
                Rpass = input;
                input.text = GetLocalValue(input.name, eType);
                break;
        }
    }

    /// <summary>
    /// Saved values are restored only on the login panel and only while "auto" is "1"; otherwise
    /// the field is set to an empty string.
    /// </summary>
    private string GetLocalValue(string key, EnumList.EngineType eType)
    {
        if (eType == EnumList.EngineType.LOGIN &&
            PlayerPrefs.HasKey(key) &&
            PlayerPrefs.HasKey("auto") &&
            PlayerPrefs.GetString("auto") == "1")
        {
            return PlayerPrefs.GetString(key);
        }
        return "";
    }
    #endregion

    #region 键盘检测
    /// <summary>
    /// Runs every frame through InputEvt.updateEvt while subscribed.
    /// </summary>
    public void KeyCtr()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        // While the common tips panel is open, Tab and Enter releases are ignored, so dismissing a
        // tip does not also submit or move focus.
        if (Input.GetKeyUp(KeyCode.KeypadEnter) ||
            Input.GetKeyUp(KeyCode.Tab) ||
            Input.GetKeyUp(KeyCode.Return))
        {
            if (Singleton<UIManager>.Instance.IsPanel("UICommonTips"))
            {
                return;
            }
        }

        if (Input.GetKeyUp(KeyCode.Tab))
        {
            if (EnumList.m_EngineState == EnumList.EngineType.LOGIN)
            {
                LoginTabCt();
            }
            else if (EnumList.m_EngineState == EnumList.EngineType.REGISTER)
            {
                RegisterTabCtr();
            }
        }
        else if (Input.GetKeyUp(KeyCode.KeypadEnter) ||
            Input.GetKeyUp(KeyCode.Return))
        {
            if (EnumList.m_EngineState == EnumList.EngineType.LOGIN)
            {
                LoginSet();
            }
            else if (EnumList.m_EngineState == EnumList.EngineType.REGISTER)
            {
                Register();
            }
        }
    }

    /// <summary>
    /// An empty response body from the base URL counts as no connection and shows the network tip
    /// after one frame.
    /// </summary>
    IEnumerator PNet()
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.url);
        CommonUtils.SendHead(www);

        yield return www.SendWebRequest();
        if (www.downloadHandler.text == String.Empty)
        {
            yield return new WaitForEndOfFrame();
            CommonUtils.SetTips(true, "请检查您的网络连接");
        }
    }
    #endregion

    #region MVVM 框架
    /// <summary>
    /// Binds registerBtn's click to the view model's ShowCommand.
    /// </summary>
    protected override void OnCreate(IBundle bundle)
    {
        UILoginVM viewModel = new UILoginVM();
        this.BindingContext().DataContext = viewModel;
        this.CreateBindingSet<UILogin, UILoginVM>()
                .Bind(registerBtn)
                .For(v => v.onClick)
                .To(vm => vm.ShowCommand);
    }
    #endregion

    InputField pwd;
    public Button registerBtn;

    /// <summary>
    /// Left Ctrl makes the login password field non-interactable, and the next left click makes it
    /// interactable again.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            pwd.interactable = false;
        }
        if (Input.GetMouseButtonDown(0))
        {
            pwd.interactable = true;
        }
    }
}
