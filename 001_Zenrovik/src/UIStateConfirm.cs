using script.loginRegister;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Exit dialog: reports state type 2, starts saving the order, then quits the application.
/// </summary>
public class UIStateConfirm : UIBase
{
    public Button exitBtn;

    private UIStateData _mMyData;

    public override bool Init(object data)
    {
        _mMyData = data as UIStateData;
        return true;
    }
    protected override void Start()
    {
        base.Start();
        exitBtn.onClick.AddListener(SaveAndExit);
    }

    private void SaveAndExit()
    {
        StateUpdate(2);
        StopAllCoroutines();
        SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder(false));
        // Quit runs straight after the save and state requests are started, without waiting for
        // either to finish.
        Application.Quit();
    }

    private void OnClosePanel()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIStateConfirm);
    }
    void StateUpdate(int type)
    {
        UnityWebRequest request = UnityWebRequest.Get(IUrl._instance.tokenExam + "&token=" + LoginSucces.tokens + "&type=" + type);
        CommonUtils.SendHead(request);
        request.SendWebRequest();
    }
}
