/*
 * The exit button sends the state report first and then starts SaveThenQuit through SystemEvt.
 * That coroutine waits for OrderMgr.SaveOrder(false) and then for the report, so the report runs
 * alongside the save and the application quits only after both are done.
 */
using System.Collections;
using script.loginRegister;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Exit dialog: reports state type 2, saves the order, then quits the application.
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
        // The request starts here, before saving begins.
        UnityWebRequestAsyncOperation report = StateUpdate(2);
        StopAllCoroutines();
        SystemEvt.StartCoroutineAction(SaveThenQuit(report));
    }

    // Quit waits until the save and the state report are done.
    private IEnumerator SaveThenQuit(UnityWebRequestAsyncOperation report)
    {
        yield return OrderMgr.SaveOrder(false);
        yield return report;
        Application.Quit();
    }

    private void OnClosePanel()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIStateConfirm);
    }
    UnityWebRequestAsyncOperation StateUpdate(int type)
    {
        // tokenExam is joined with "&", so it must already carry a query string.
        UnityWebRequest request = UnityWebRequest.Get(IUrl._instance.tokenExam + "&token=" + LoginSucces.tokens + "&type=" + type);
        CommonUtils.SendHead(request);
        return request.SendWebRequest();
    }
}
