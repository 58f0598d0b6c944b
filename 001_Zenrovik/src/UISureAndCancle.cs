/*
 * A confirm and cancel bar. Init turns the UIManager window state off. Start looks up the "sure",
 * "cancel" and "multiSeleTogg" children, and the toggle broadcasts multi-select through
 * UFrame.SelectModelEvt. Sure opens a panel chosen by EnumList.OnIsXian, then restores the window
 * state, turns multi-select off and closes the bar. Cancel does the same three steps without
 * opening anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISureAndCancle : UIBase
{

    Button sureBtn;
    Button cancelBtn;

    Toggle multiSeleTogg;

    public override bool Init(object data)
    {
        OpenState(false);
        return true;
    }
    protected override void Start()
    {
        base.Start();
        // The children must exist under these names, or GetComponent is called on a null Find
        // result.
        sureBtn = transform.Find("sure").GetComponent<Button>();
        cancelBtn = transform.Find("cancel").GetComponent<Button>();
        multiSeleTogg = transform.Find("multiSeleTogg").GetComponent<Toggle>();
        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);
        multiSeleTogg.onValueChanged.AddListener((bool ison) =>
        {
            OnMultiSelet(ison);
        });
    }

    private void OnMultiSelet(bool ison)
    {
        // The ?. skips the call when nothing subscribes.
        UFrame.SelectModelEvt?.Invoke(ison);
    }

    public void OnSure()
    {
        // dingxian and jiaoxian both open UIDingXian, and waterTank and cookingBench both open
        // UIWaterTank, telling them apart by the type passed in; any other value opens nothing.
        var m_ison = EnumList.OnIsXian;


        if (m_ison == EnumList.IsXian.TaiMian)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UITaiMian, new UITaiMianData(() =>
            {
            }));

        }
        else if (m_ison == EnumList.IsXian.dingxian)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIDingXian, new UIXianData(EnumList.IsXian.dingxian, () =>
            {
            }));

        }
        else if (m_ison == EnumList.IsXian.jiaoxian)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIDingXian, new UIXianData(EnumList.IsXian.jiaoxian, () =>
            {
            }));

        }
        else if (m_ison == EnumList.IsXian.YiMen)
        {
            // This callback is the only one that does something: it turns the window state back
            // on.
            CommInter.OnOpenWindow(EnumList.PanelName.UIYiMen, new YiMenData(() =>
            {
                OpenState(true);
            }));
        }
        else if (m_ison == EnumList.IsXian.waterTank)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIWaterTank, new UIWaterTankData(EnumList.IsXian.waterTank, () =>
            {
            }));

        }
        else if (m_ison == EnumList.IsXian.cookingBench)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIWaterTank, new UIWaterTankData(EnumList.IsXian.cookingBench, () =>
            {
            }));

        }
        else if (m_ison == EnumList.IsXian.JunFen)
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIJunFen, null);

        }
        // The window state is restored right after the chosen panel opens, whichever branch ran.
        OpenState(true);
        UFrame.SelectModelEvt?.Invoke(false);
        CommInter.OnCloseWindow(EnumList.PanelName.UISureAndCancle, true);
    }
    private void OnCancel()
    {
        OpenState(true);
        UFrame.SelectModelEvt?.Invoke(false);
        CommInter.OnCloseWindow(EnumList.PanelName.UISureAndCancle, true);
    }

    private void OpenState(bool m_flag)
    {
        Singleton<UIManager>.Instance.WindowState(m_flag);
    }
}
