using UnityEngine;

/// <summary>
/// Switches the view: sets EnumList.viewMode, points the main camera and its culling mask for
/// that view, shows the plan's 2D wall blocks and door and window symbols only in the plan views
/// (the 3D models elsewhere), cancels a placement in progress and tells the panels through
/// MessageDef.OnViewState.
/// </summary>
public static class ViewState
{
    public static void OnViewState(EnumList.ViewType type)
    {
        // MBaseEvent acts only in the free view, so the hole frames are switched off before leaving it.
        if (EnumList.viewMode == EnumList.ViewType.Free && type != EnumList.ViewType.Free)
        {
            MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
        }
        EnumList.viewMode = type;
        bool plan = type == EnumList.ViewType.TwoD || type == EnumList.ViewType.Top;
        CreateHouse.Instance.Draft2D.gameObject.SetActive(plan);
        Singleton<DWManager>.Instance.UI_Visible(plan);
        switch (type)
        {
            case EnumList.ViewType.TwoD:
            case EnumList.ViewType.Top:
                Cam.CullingMask = type == EnumList.ViewType.Top ? LyMgr.Mask_2DHasRoof : LyMgr.Mask_2D;
                Cam.Top(DrawHouseUnit.Instance.Center(10f));
                // Leaving 3D clears these callbacks (ReceiveMessage), so the plan brings them back.
                UFrame.DrawGridEvt = DrawHouseUnit.Instance.DrawGrid;
                UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;
                break;
            case EnumList.ViewType.ThreeD:
                Cam.CullingMask = LyMgr.Mask_3D;
                Camera3D.Init();
                break;
            case EnumList.ViewType.Free:
                Cam.CullingMask = LyMgr.Mask_All;
                Cam.FPPerspective(DrawHouseUnit.Instance.Center(1.5f));
                // In the free view the hole frames take clicks (ClickHole opens the arch panel).
                MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, true);
                break;
        }
        ViewMode.OnDelDowning();
        MessageInterface<MessageDef.OnViewState>.Dispatch(new MessageDef.OnViewState { arg_viewTypee = type });
    }
}
