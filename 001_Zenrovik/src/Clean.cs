/*
 * Tears down the current design: CleanScenes stops pending builds and clears command history,
 * removes furniture through ReCleanFurniture and RedeleteAllFuniture, clears house points,
 * structure data, lights and materials, and returns the view to 2D. ReCleanFurniture can also run
 * alone. When its flag is true, the removed furniture is recorded as one undoable all-delete
 * command. AliveHouse reports whether the drawn house has no points left.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 清理
/// </summary>
public class Clean
{
    /// <summary>
    /// 是否存活housepoints
    /// </summary>
    /// <returns></returns>
    public static bool AliveHouse()
    {
        // Returns true when allPoints holds no points and false otherwise; for example, a Count of
        // 3 gives false.
        if (DrawHouseUnit.Instance.allPoints.Count == 0)
        {
            return true;
        }
        return false;
        
    }
    /// <summary>
    /// 清除场景
    /// </summary>
    public static void CleanScenes()
    {
        BuildAsset.CleanAll();//清除场景之前先停止掉所有的协程
        // Command history is cleared before furniture removal, and ReCleanFurniture is passed
        // false, so these deletions are not pushed back onto it as an undo step.
        CollectCommandManager.Clear();
        ReCleanFurniture(false);
        DrawHouseUnit.Instance.Clear();
        JieGouMgr.CleanData(); // the pillars and beams stood in the old plan
        Singleton<RenderLights>.Instance.EndRendLights(); // the render lights were placed for the old rooms
        Singleton<MatsUtil>.Instance.Clear(); //清除材质
        CommonUtils.CloseAttr(EnumList.AttrNameType.struct_zhuzi);
        ViewState.OnViewState(EnumList.ViewType.TwoD);
        SelecteUtil.UnSelecteAll();
        CommInter.OnCloseWindow(EnumList.PanelName.UIEditorWall, true);
        // The default texture load is a coroutine, so it is started through SystemEvt and may
        // finish after CleanScenes returns.
        SystemEvt.StartCoroutineAction(Singleton<DHConfig>.Instance.GetDefaultTex());//重置纹理
    }
    /// <summary>
    /// 清理家具
    /// </summary>
    public static void ReCleanFurniture(bool isJiaJu)
    {
        // Called again here so that pending builds are also stopped when this method is used on
        // its own rather than from CleanScenes.
        BuildAsset.CleanAll();
        RedeleteAllFuniture(isJiaJu);//删除所有的已经放置的家具
        OperateTool.UpdateTool(null);//点击空白场景恢复
        ModelSelect.CloseUI(null);
        CommInter.OnCloseWindow(EnumList.PanelName.UIProduct, true);
        CommInter.OnCloseWindow(EnumList.PanelName.UIHoleAtt, true);
    }
    /// <summary>
    /// 删除所有的环境模型
    /// </summary>
    public static void RedeleteAllFuniture(bool isJiaJu)
    {
        //删除所有的

        //空
        if (DownAssetController.Model == null && DownAssetController.GroupModel == null)
        {
            // With neither root present there is nothing to delete.
            return;
        }
        if (DownAssetController.GroupModel != null)
        {
            // Every TuoDongFloorGroup under the group root is deleted, and these deletions are not
            // recorded for undo.
            var arr = DownAssetController.GroupModel.transform.GetComponentsInChildren<TuoDongFloorGroup>();
            foreach (TuoDongFloorGroup temp in arr)
            {
                temp.ReDelete(true);
            }
        }
        if (DownAssetController.Model != null)
        {
            ModelInfo[] m_dragFirniture = DownAssetController.Model.transform.GetComponentsInChildren<ModelInfo>();
            List<ModelUndoRedo> m_list = new List<ModelUndoRedo>();
            List<Transform> m_trans = new List<Transform>();
            for (int i = 0; i < m_dragFirniture.Length; i++)
            {
                // Inactive models are skipped, so hidden furniture is neither deleted nor
                // recorded.
                if (m_dragFirniture[i].gameObject.activeSelf)
                {
                    if (m_dragFirniture[i].GetComponent<TuoDongRecord>() != null)
                    {
                        // The undo record is taken before ReDelete, so it holds the state prior to
                        // deletion. Models without TuoDongRecord are deleted but not recorded.
                        ModelUndoRedo m_undoRedo = m_dragFirniture[i].GetComponent<TuoDongRecord>().AddModelUndoRedo();
                        m_list.Add(m_undoRedo);
                    }
                    m_dragFirniture[i].GetComponent<ModelSelect>().ReDelete(true);

                }
            }
            // Only a furniture clear (isJiaJu true) with at least one record is pushed, as a
            // single AllDelete command, so the whole removal is one entry both in the command
            // manager and in DataMgr.
            if (isJiaJu && m_list.Count > 0)
            {
                FunitureUndoRedo m_model = new FunitureUndoRedo(m_list, EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete);
                CollectCommandManager.ForwardCommand(m_model);//将模型删除前的状态加入到撤销列表List<BaseCommand> m_undoCommand
                DataMgr.AddFunitureCommand(m_model);
            }
        }
    }
    public static List<BaseCommand> FunitureCommandList = new List<BaseCommand>();
}
