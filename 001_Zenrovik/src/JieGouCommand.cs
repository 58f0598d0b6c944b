/*
 * Undo/redo entry for an object carrying JieGouInfo, holding its before state (upCom) and after
 * state (downCom) as guid, transform and GoodData. Revoke applies the before state and Recovery
 * the after state. Each resolves the object through a static guid-to-transform table that
 * recreates it through JieGouMgr.CreateBuJian if it was destroyed. Each then deselects the object
 * at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JieGouCommandData
{
    public string guid;

    public GoodData goodData;

    public Transform tran;

    public bool del;//是否删除
    public JieGouCommandData(string id, GoodData goodD, Transform tr, bool de = false)
    {
        guid = id;
        goodData = goodD;
        tran = tr;
        del = de;
    }
}

public class JieGouCommand : BaseCommand
{
    private static Dictionary<string, DWJieGGoodIdTrans> guidTransDict = new Dictionary<string, DWJieGGoodIdTrans>(CollectCommandManager.maxCommandCout);

    public JieGouCommandData upCom;
    public JieGouCommandData downCom;
    public JieGouCommand(JieGouCommandData up, JieGouCommandData down)
    {
        // With a null guid on either side, both states stay unset and nothing is registered.
        if (up.guid == null || down.guid == null)
        {
            return;
        }
        upCom = up;
        downCom = down;
        // Only the before-side guid and transform are registered; this table is separate from
        // DWCommand's.
        AddGuidTransDict(upCom.guid, upCom.tran, upCom.goodData.goodType);
    }

    void AddGuidTransDict(string guid, Transform trans, string gdType)
    {
        if (!guidTransDict.ContainsKey(guid))
        {
            guidTransDict.Add(guid, new DWJieGGoodIdTrans { goodId = gdType, goodTran = trans });
        }
    }
    Transform GetGuidTransDict(string guid, JieGouCommandData com)
    {
        if (guidTransDict.Count <= 0)
            return null;

        if (guidTransDict.ContainsKey(guid))
        {
            Transform goodsTrans = guidTransDict[guid].goodTran;
            // A destroyed Unity object compares equal to null; the replacement is built from the
            // snapshot's goodType and gets the same guid.
            if (goodsTrans == null && !com.del)//不为删除状态则需新建
            {
                string goodId = guidTransDict[guid].goodId;
                // Built as a reopened plan builds its parts: in place, not following the mouse.
                goodsTrans = JieGouMgr.CreateBuJian(com.goodData.goodType, true).transform;
                JieGouMgr.canC = true;
                goodsTrans.GetComponent<JieGouInfo>().guid = guid;
                guidTransDict[guid] = new DWJieGGoodIdTrans() { goodId = goodId, goodTran = goodsTrans };
            }
            return goodsTrans;
        }
        else
        {
            return null;
        }
    }

    public void Forward()
    {

    }
    public void Revoke()
    {
        Transform transform = GetGuidTransDict(upCom.guid, upCom);
        if (transform != null)
        {
            if (upCom.del)
            {
                transform.GetChild(0).GetComponent<JieGouDrag>().UnSelecte();
                Object.Destroy(transform.gameObject);
            }
            else
            {
                // World position and rotation and local scale are all overwritten from the
                // snapshot.
                transform.position = upCom.goodData.position;
                transform.eulerAngles = upCom.goodData.angle;
                transform.localScale = upCom.goodData.scale;

                SystemEvt.StartCoroutineAction(WaitHild(transform));
            }
        }
    }

    public void Recovery()
    {
        Transform transform = GetGuidTransDict(downCom.guid, downCom);
        if (transform != null)
        {
            if (downCom.del)
            {
                transform.GetChild(0).GetComponent<JieGouDrag>().UnSelecte();
                Object.Destroy(transform.gameObject);
            }
            else
            {
                // Unlike Revoke, Recovery first detaches JieGouMgr.TemUpdate from input updates.
                InputEvt.updateEvt -= JieGouMgr.TemUpdate;

                transform.position = downCom.goodData.position;
                transform.eulerAngles = downCom.goodData.angle;
                transform.localScale = downCom.goodData.scale;

                SystemEvt.StartCoroutineAction(WaitHild(transform));
            }
        }
    }

    /// <summary>
    /// Runs through SystemEvt.StartCoroutineAction because this class is not a MonoBehaviour, and
    /// defers deselecting the child's JieGouDrag until the end of the current frame.
    /// </summary>
    IEnumerator WaitHild(Transform transf)
    {
        yield return new WaitForEndOfFrame();
        transf.GetChild(0).GetComponent<JieGouDrag>().UnSelecte();
    }
}
