using UnityEngine;

/// <summary>
/// Switches the view: sets EnumList.viewMode, points the main camera and its culling mask for
/// that view, cancels a placement in progress and tells the panels through MessageDef.OnViewState.
/// </summary>
public static class ViewState
{
    public static void OnViewState(EnumList.ViewType type)
    {
        EnumList.viewMode = type;
        switch (type)
        {
            case EnumList.ViewType.TwoD:
            case EnumList.ViewType.Top:
                Cam.CullingMask = type == EnumList.ViewType.Top ? LyMgr.Mask_2DHasRoof : LyMgr.Mask_2D;
                Cam.Top(DrawHouseUnit.Instance.Center(10f));
                // Leaving 3D clears these callbacks (ReceiveMessage), so the plan brings them back.
                UFrame.DrawGridEvt = Grid.DrawGrid;
                UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;
                break;
            case EnumList.ViewType.ThreeD:
                Cam.CullingMask = LyMgr.Mask_3D;
                Camera3D.Init();
                break;
            case EnumList.ViewType.Free:
                Cam.CullingMask = LyMgr.Mask_All;
                Cam.FPPerspective(DrawHouseUnit.Instance.Center(1.5f));
                break;
        }
        ViewMode.OnDelDowning();
        MessageInterface<MessageDef.OnViewState>.Dispatch(new MessageDef.OnViewState { arg_viewTypee = type });
    }
}
