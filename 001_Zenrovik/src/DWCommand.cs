/*
 * Undo/redo entries for objects that carry a DWinfo component. DWCommandData snapshots one such
 * object: guid, an Info copy, its parent transform and position, attach point, a delete flag and a
 * view type. DWCommand applies that snapshot in Recovery. Its Revoke recovers either a paired
 * command or the command that was the history cursor when it was built. A static guid-to-transform
 * table shared by all instances finds the object again and rebuilds it if it was destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DWCommandData
{
    public string guid;

    public Info info;

    public Transform tran;

    public bool del;//是否删除

    public EnumList.ViewType viewType;

    public Vector3 attchPoint;

    public Vector3 position;

    public DWCommandData(DWinfo dWinfo, bool de, EnumList.ViewType vType)
    {
        del = de;
        viewType = vType;
        this.guid = dWinfo.guid;
        this.info = new Info(dWinfo);
        this.tran = dWinfo.transform.parent;
        attchPoint = dWinfo.attachPoint;
        position = dWinfo.transform.parent.position;
    }
}


public class DWCommand : BaseCommand
{
    /// <summary>
    /// Shared by every DWCommand; the capacity argument is only an initial size, not a limit.
    /// </summary>
    private static Dictionary<string, DWJieGGoodIdTrans> guidTransDict = new Dictionary<string, DWJieGGoodIdTrans>(CollectCommandManager.maxCommandCout);

    public DWCommandData currCom;
    public DWCommand upCom;
    public BaseCommand upBaseCom;
    public DWCommand(DWCommandData currData, DWCommand upCommand = null)
    {
        upCom = upCommand;
        if (CollectCommandManager.linkedListCommand.Count > 0 && CollectCommandManager.CurNode != null)
        {
            // Captures the command that is current before this one is pushed; Revoke recovers it
            // to restore the earlier state.
            upBaseCom = CollectCommandManager.CurNode.Value;
        }
        this.currCom = currData;
        AddGuidTransDict(currCom.guid, currCom.tran, currCom.info.goodID);
    }

    void AddGuidTransDict(string guid, Transform trans, string gdId)
    {
        // The first registration for a guid wins; later commands for the same guid keep the stored
        // entry.
        if (!guidTransDict.ContainsKey(guid))
        {
            guidTransDict.Add(guid, new DWJieGGoodIdTrans { goodId = gdId, goodTran = trans });
        }
    }

    Transform GetGuidTransDict(DWCommandData com)
    {
        if (guidTransDict.Count <= 0)
            return null;

        if (guidTransDict.ContainsKey(com.guid))
        {
            Transform goodsTrans = guidTransDict[com.guid].goodTran;
            // A destroyed Unity object compares equal to null, so an object deleted since
            // registration is recreated from its good id and given the same guid, and the table
            // entry is replaced.
            if (goodsTrans == null && !com.del)//不为删除状态则需新建
            {
                string goodId = guidTransDict[com.guid].goodId;
                Singleton<DWManager>.Instance.CreateDW(com.info.name0, goodId, com.info, true);
                goodsTrans = Singleton<DWManager>.Instance.currDwObj.transform;
                goodsTrans.GetChild(0).GetComponent<DWinfo>().guid = com.guid;

                guidTransDict[com.guid] = new DWJieGGoodIdTrans() { goodId = goodId, goodTran = goodsTrans };
            }
            return goodsTrans;
        }
        else
        {
            return null;
        }
    }
    //针对模式的改变做相应的判断
    public static void AddNode3DViewCheck(EnumList.ViewType viewType)
    {
        // When the top history entry is a DWCommand recorded in a view other than
        // EnumList.viewMode, pushes a command for the current object under viewType. That command
        // is paired with an unpushed one that holds the old view type, and its Revoke recovers the
        // paired snapshot.
        if (Singleton<DWManager>.Instance.currDwObj != null && CollectCommandManager.CurNode != null)
        {
            if (CollectCommandManager.CurNode.Value.ToString() == "DWCommand")
            {
                DWCommand dwStartCMD = (DWCommand)CollectCommandManager.CurNode.Value;
                if (dwStartCMD.currCom.viewType != EnumList.viewMode)
                {
                    DWinfo dWinfo = Singleton<DWManager>.Instance.currDwObj.transform.GetChild(0).GetComponent<DWinfo>();
                    DWCommand commandEnd = new DWCommand(new DWCommandData(dWinfo, false, dwStartCMD.currCom.viewType), null);
                    CollectCommandManager.ForwardCommand(new DWCommand(new DWCommandData(dWinfo, false, viewType), commandEnd));
                }
            }
        }
    }

    public void Forward()
    {
    }
    public void Revoke()
    {
        // In another view, undo only switches to the snapshot's view and returns; RevokeCommand
        // has still moved the cursor back.
        if (EnumList.viewMode != currCom.viewType)
        {
            ViewState.OnViewState(currCom.viewType);
            return;
        }
        else
        {
            // Without a paired command, undo re-applies the command that preceded this one in
            // history; with neither, nothing happens.
            if (upBaseCom != null && upCom == null)
            {
                upBaseCom.Recovery();
                return;
            }
            else if (upCom != null)
            {
                upCom.Recovery();
            }
        }
    }
    public void Recovery()
    {
        if (EnumList.viewMode != currCom.viewType)
        {
            ViewState.OnViewState(currCom.viewType);
            return;
        }
        Transform transform = GetGuidTransDict(currCom);
        if (transform != null)
        {
            if (currCom.del)
            {
                transform.GetChild(0).GetComponent<DWinfo>()._Destroy();
                CommInter.OnCloseWindow(EnumList.PanelName.UIMenu);
            }
            else
            {
                DWinfo dWinfo = transform.GetChild(0).GetComponent<DWinfo>();
                DHEdge dhEdge = dWinfo.curAttach;
                // The hole is recalculated against the current edge with a null second edge before
                // the object moves, and again at the end with the new edge for both arguments.
                dWinfo.CalcHole(dhEdge, null);
                AnalyticGeometry2D.Point curAnalyPoint = new AnalyticGeometry2D.Point(float.Parse(currCom.info.x), float.Parse(currCom.info.z));
                transform.position = currCom.position;
                DHEdge dh1Edge1 = Singleton<DWManager>.Instance.Attath(dWinfo, curAnalyPoint);
                // If the saved point attaches to no edge, the object is destroyed and the rest of
                // the snapshot is skipped.
                if ((AnalyticGeometry2D.Edge)dh1Edge1 != null)
                {
                    dWinfo.curAttach = dh1Edge1;
                }
                else
                {
                    dWinfo._Destroy();
                    return;
                }
                if (currCom.info.rotY != null)
                {
                    transform.eulerAngles = new Vector3(0, float.Parse(currCom.info.rotY), 0);
                }
                if (currCom.info.scaleX != null && currCom.info.scaleZ != null)
                {
                    transform.localScale = new Vector3(float.Parse(currCom.info.scaleX),
                        1, float.Parse(currCom.info.scaleZ));
                }
                dWinfo.attachPoint = currCom.attchPoint;
                if (dWinfo.dwOBJ)
                {
                    // halfLentgh stores half the length, so a value of 0.45 sets a length of 0.9.
                    dWinfo.SetLength(float.Parse(currCom.info.halfLentgh) * 2);
                    dWinfo.SetHeightDoor(float.Parse(currCom.info.height), currCom.info.name0);
                    dWinfo.SetPos(float.Parse(currCom.info.heightFG), currCom.info.name0);
                }
                dWinfo.CalcHole(dWinfo.curAttach, dWinfo.curAttach);
            }
        }
    }
}
