/*
 * Temporarily parents the members of a group to the object carrying this component so they move
 * with it, then hands them back to the group's parent. PreRotate first moves every member under
 * DataMgr.GroupParentGO, records each member's origin angle and position through TuoDongRecord,
 * then parents the other members to this transform and resets every member's offset through
 * TuoDongFloor. EndPreRotate moves members back under the group parent and resets their offsets
 * again. Both methods use CommbinaryGuid as the key into DataMgr.GroupGos and
 * DataMgr.GroupParentGO, and both do nothing for a guid with no entry or a group of one.
 */
using UnityEngine;

public class CombinaryCompent : UnityEngine.MonoBehaviour
{
    public string CommbinaryGuid
    {
        get
        {
            return commbinaryguid;
        }
        set
        {
            this.commbinaryguid = value;
        }
    }

    public void PreRotate()
    {
        if (DataMgr.GroupGos.ContainsKey(commbinaryguid) && DataMgr.GroupGos[commbinaryguid].Count > 1)//去掉组合动作
        {
            // Every member is moved to the shared group parent before any is parented here, so
            // each origin angle and position is recorded against the same parent.
            for (int i = 0; i < DataMgr.GroupGos[commbinaryguid].Count; i++)
            {
                DataMgr.GroupGos[commbinaryguid][i].SetParent(DataMgr.GroupParentGO[commbinaryguid].transform);//先去掉组合动作，脱出父级动作，计算自身的角度和位置

                TuoDongRecord tuodongRecord = DataMgr.GroupGos[commbinaryguid][i].GetComponent<TuoDongRecord>();
                tuodongRecord.SetOriginAngle();
                tuodongRecord.SetOriginPositon();
            }
            for (int i = 0; i < DataMgr.GroupGos[commbinaryguid].Count; i++)
            {
                // The member that is this object itself cannot be parented to itself, so only its
                // offset is reset.
                if (DataMgr.GroupGos[commbinaryguid][i] != transform)//一种情况
                {

                    // The other members become children of this transform and so move with it.
                    DataMgr.GroupGos[commbinaryguid][i].SetParent(transform);

                    DataMgr.GroupGos[commbinaryguid][i].GetComponent<TuoDongFloor>().ResetOffSet();
                }
                else//当前操作物体不添加偏移
                {
                    DataMgr.GroupGos[commbinaryguid][i].GetComponent<TuoDongFloor>().ResetOffSet();
                }
            }
        }
    }
    public void EndPreRotate()
    {
        if (DataMgr.GroupGos.ContainsKey(commbinaryguid) && DataMgr.GroupGos[commbinaryguid].Count > 1)//去掉组合动作
        {
            for (int i = 0; i < DataMgr.GroupGos[commbinaryguid].Count; i++)
            {
                // A null member ends the loop at once, so members after it stay parented to this
                // transform.
                if (DataMgr.GroupGos[commbinaryguid][i] == null)
                {
                    return;
                }
                DataMgr.GroupGos[commbinaryguid][i].SetParent(DataMgr.GroupParentGO[commbinaryguid].transform);//先去掉组合动作，脱出父级动作，计算自身的角度和位置
                DataMgr.GroupGos[commbinaryguid][i].GetComponent<TuoDongFloor>().ResetOffSet();
            }
        }
    }

    public void AddRotateUndoRedo()
    {

    }

    private string commbinaryguid = "";
}
