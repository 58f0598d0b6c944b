/*
 * Captures an object's transform before and after an operation and pushes the pair to the undo
 * history. DownRecordJG stores a start snapshot of ModelAttribute_Struc.curObj. UpRecordJG takes
 * an end snapshot and forwards a JieGouCommand built from both, so the two calls must come in that
 * order. DWJieGouBase is a MonoBehaviour holding a delete flag and a guid name.
 */
using UnityEngine;

public class DWJieGouBase : MonoBehaviour
{
    private bool dele;//是否删除
    public bool Dele { get => dele; set => dele = value; }
    private string guidName;  //数据guid
    public string GuidName { get => guidName; set => guidName = value; }
}

public class DWJieGouShareFunc : Singleton<DWJieGouShareFunc>
{
    public bool firstCreateJieG = true;
    private GoodDataStart downingGoodData;
    /// <summary>
    /// 记录开始 操作门窗集构
    /// </summary>
    /// <param name="go"></param>
    public void DownRecordJG(GameObject go)
    {
        // The go argument is only null-checked; the snapshot is always taken from
        // ModelAttribute_Struc.curObj.
        if (go == null || ModelAttribute_Struc.curObj == null)
            return;
        downingGoodData = Record();
    }


    GoodDataStart Record()
    {
        Transform trans = ModelAttribute_Struc.curObj.transform;
        JieGouInfo jieInfo = ModelAttribute_Struc.curObj.GetComponent<JieGouInfo>();
        string guid = jieInfo.guid;
        GoodData goodData = new GoodData();
        goodData.goodType = jieInfo.goodID;
        // Position, eulerAngles and localScale are Vector3 structs, so the snapshot keeps the
        // values, not references to the transform.
        goodData.position = trans.position;
        goodData.angle = trans.eulerAngles;
        goodData.scale = trans.localScale;
        return new GoodDataStart(guid, goodData, trans);
    }
    /// <summary>
    /// 记录结束 操作门窗集构
    /// </summary>
    /// <param name="go"></param>
    public void UpRecordJG(GameObject go)
    {
        if (go == null || ModelAttribute_Struc.curObj == null)
            return;

        GoodDataStart goodStar = Record();

        // Same is not consulted here, so a press and release without any change still records a
        // command.
        CollectCommandManager.ForwardCommand(new JieGouCommand(
            new JieGouCommandData(downingGoodData.guid, downingGoodData.goodData, downingGoodData.trans, false),
            new JieGouCommandData(goodStar.guid, goodStar.goodData, goodStar.trans, false)));
    }


    /// <summary>
    /// Returns true when position, rotation and scale are all exactly equal, and false as soon as
    /// any component differs.
    /// </summary>
    public bool Same(GoodData star, GoodData curr)
    {
        if (star.position.x != curr.position.x || star.position.y != curr.position.y || star.position.z != curr.position.z ||
            star.angle.x != curr.angle.x || star.angle.y != curr.angle.y || star.angle.z != curr.angle.z ||
            star.scale.x != curr.scale.x || star.scale.y != curr.scale.y || star.scale.z != curr.scale.z)
        {
            return false;
        }
        return true;
    }
}

public class GoodDataStart
{
    public string guid;

    public GoodData goodData;

    public Transform trans;

    public GoodDataStart(string id, GoodData data, Transform tra)
    {
        guid = id;
        goodData = data;
        trans = tra;
    }
}
