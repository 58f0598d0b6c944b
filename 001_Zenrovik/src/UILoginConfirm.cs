/*
 * Confirmation panel with continue and exit buttons. Start wires the buttons, and exit closes the
 * panel through CommInter with its destroying flag set.
 */
using UnityEngine;

using UnityEngine.UI;

public class UILoginConfirm : UIBase
{
    public Button continueBtn;
    public Button exitBtn;
    private UIConfirmData _mMyData;

    public override bool Init(object data)
    {
        _mMyData = data as UIConfirmData;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        continueBtn.onClick.AddListener(ContinueUse);
        exitBtn.onClick.AddListener(OnClosePanel);
    }

    private void ContinueUse()
    {
    }

    private void OnClosePanel()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UILoginConfirm, true);
    }
}

public class UIConfirmData
{
}
