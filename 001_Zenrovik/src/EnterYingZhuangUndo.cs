/*
 * Records one switch into or out of the YingZhuang main state so the switch can be undone and
 * redone. Forward does nothing. Revoke performs the opposite switch, and Recovery repeats the
 * recorded one. Enter tags the state, dispatches a WriteInCountly message, moves to 3D and opens
 * UIHardFitting. Quit clears input, finishes any region edit, closes three panels, dispatches
 * IsPopupNull and moves to 2D.
 */
using UnityEngine;

public class EnterYingZhuangUndo : BaseCommand
{
    private bool _isEnter;

    public EnterYingZhuangUndo(bool isEnter) {
        _isEnter = isEnter;
    }
    public void Forward()
    {
    }

    public void Revoke()
    {
        // _isEnter true means the recorded action was entering, so undo leaves the mode and redo
        // enters it again.
        if (_isEnter) {
            Quit();
        } else {
            Enter();
        }
    }

    public void Recovery()
    {
        if (_isEnter) {
            Enter();
        } else {
            Quit();
        }
    }

    void Enter() {
        // When payProject is YingZhuang, Enter returns before any step, so nothing is tagged,
        // dispatched or opened.
        if (EnumList.payProject == EnumList.PayProjec.YingZhuang) {
            return;
        }

        MessageInterface<MessageDef.WriteInCountly>.Dispatch(new MessageDef.WriteInCountly { arg_type =  CommData.CountlyType.HardClothing });

        Message_Deal.IsTagType(true, EnumList.MainState.YingZhuang);

        if(EnumList.viewMode!= EnumList.ViewType.ThreeD) {
            ViewState.OnViewState(EnumList.ViewType.ThreeD);
        }
        CommInter.OnOpenWindow(EnumList.PanelName.UIHardFitting);
    }

    void Quit() {
        // The ObnodexHouse project type never leaves the mode.
        if (EnumList.payProject == EnumList.PayProjec.ObnodexHouse) {
            return;
        }

        InputEvt.mNull?.Invoke();

        //隐藏模型的编辑工具
        ToolController.ID = 1;
        // The null-conditional call lets Quit run when no region is being edited.
        EditRegion.curEditRg?.OnDoneEditeBtn();

        Message_Deal.IsTagType(false, EnumList.MainState.YingZhuang);
        CommInter.OnCloseWindow(EnumList.PanelName.UIProgramme, true);
        CommInter.OnCloseWindow(EnumList.PanelName.UIHardFitting);
        CommInter.OnCloseWindow(EnumList.PanelName.UISliderPanel, true);
        MessageInterface<MessageDef.IsPopupNull>.Dispatch(new MessageDef.IsPopupNull { arg_ison = false });

        // The view is switched only when it differs, so a scene already in 2D is left untouched.
        if (EnumList.viewMode != EnumList.ViewType.TwoD) {
            ViewState.OnViewState(EnumList.ViewType.TwoD);
        }
    }
}
