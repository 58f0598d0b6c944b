/*
 * Keeps a static, append-only log of scene edits, and restores models and wall or floor textures
 * from the entries. RecodData snapshots the object's transform, texture, face and JSON into a
 * HistroyData. It then stores the snapshot under the next integer key and reports the newest index
 * to MainFrame. OldCtr picks an operation type, runs its handler, waits a frame and calls
 * MgrTypectr. QiangCubeMgr and ModelMgr write a record back into the scene and reset
 * MainFrame.histroyType.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class HistroyRecodMgr
{
    public enum MgrType
    {
        build,
        destroy,
        copy,
        normal,
        none
    }
    /// <summary>
    /// OldCtr fills this from the newest record only while it is still none.
    /// </summary>
    static MgrType oldMgrType = MgrType.none;

    /// <summary>
    /// Keys run from 0 to Count−1 in the order added; for example, the third record gets key 2.
    /// </summary>
    public static Dictionary<int, HistroyData> HistroyRecodList = new Dictionary<int, HistroyData>();
    public enum Visiable
    {
        visi,
        unvisi,
    }
    public static Visiable visiable = Visiable.unvisi;
    /// <summary>
    /// 记录操作
    /// </summary>
    /// <param name="objName">修改对象的名称</param>
    /// <param name="position">修改记录的transform</param>
    /// <param name="type">osshuju的type</param>
    /// <param name="json">oss数据的json</param>
    /// <param name="tex">纹理信息</param>
    /// <param name="face">修改面</param>
    /// <param name="scale">修改对象的scale</param>
    /// <param name="anagle">修改记录的anagle</param>
    /// <param name="typeKey">操作key</param>
    /// <param name="mgrType">操作类型：构建/复制/移除/无</param>
    public static void RecodData(string objName, Texture2D tex, JsonData json, string type, string face, 
    Vector3 position, Vector3 scale, Vector3 anagle, string typeKey, MgrType mgrType)
    {
        HistroyData data = new HistroyData();
        data.objName = objName;
        data.position = position;
        data.scale = scale;
        data.anagle = anagle;
        data.tex = tex;
        // A null json leaves both modelID and json unset on the record.
        if (json != null)
        {
            data.modelID = json["id"].ToString();
        }
        data.type = type;
        data.face = face;
        data.typeKey = typeKey;
        data.mgrType = mgrType;
        if (json != null)
        {
            data.json = json;
        }
        HistroyRecodList.Add(HistroyRecodList.Count, data);
        // The next line throws if this delegate is still null, so the MainFrame at
        // UIComm/GongJu/mainFrame is opened first.
        if (MainFrame.valueCount == null)
        {
            CommonUtils.SetCanvas().Find("UIComm/GongJu/mainFrame").GetComponent<MainFrame>().Open();
        }
        // The index passed is the newest record's, for example 5 after the sixth add.
        MainFrame.valueCount(HistroyRecodList.Count - 1);
        CommonUtils.SetLog("记录操作步骤数据");
    }

    /// <summary>
    /// 对撤销与恢复进行操作
    /// </summary>
    /// <param name="currentID">当前点击的撤销/恢复按钮id</param>
    public static void CheXiaoAndHuiFuMgr(int currentID)
    {
    }

    private static void MgrTypectr(HistroyData data, int currentID)
    {
    }

    private static IEnumerator OldCtr(int currentID, HistroyData data)
    {
        // The type is taken only when currentID is the second-to-last index; for example, with
        // Count 4 and currentID 2, it comes from record 3.
        if (oldMgrType == MgrType.none && currentID == HistroyRecodList.Count - 2)
        {
            oldMgrType = HistroyRecodList[currentID + 1].mgrType;
        }
        switch (oldMgrType)
        {
            case MgrType.build:
                OldBuildCtr(currentID);
                break;
            case MgrType.copy:
                OldCopyCtr(currentID);
                break;
            case MgrType.destroy:
                OldDestroyCtr(currentID);
                break;
        }
        // Yielding a plain value makes Unity resume the coroutine on the next frame, so MgrTypectr
        // runs one frame after the handler.
        yield return true;
        MgrTypectr(data, currentID);
    }
    private static void OldDestroyCtr(int currentID)
    {

    }
    private static void OldCopyCtr(int currentID)
    {

    }
    private static void OldBuildCtr(int currentID)
    {

    }

    private static void BuildCtr(HistroyData data, int currentID)
    {
    }
    private static void CopyCtr(HistroyData data, int currentID)
    {
    }
    private static void DestroyCtr(HistroyData data, int currentID)
    {
    }

    private static GameObject FindObj(string name)
    {
        // Only direct children of the object named "Model" are searched.
        Transform tran = GameObject.Find("Model").transform.Find(name);
        if (tran != null)
        {
            return tran.gameObject;
        }
        return null;
    }

    private static void QiangCubeMgr(string objName, HistroyData data, int currenID)
    {
        if (objName.Contains("cube"))
        {
            Material[] mat = GameObject.Find(objName).GetComponent<MeshRenderer>().materials;
            for (int i = 0; i < mat.Length; i++)
            {
                // Only the first material whose name equals the recorded face gets the texture.
                // With no match, nothing changes and histroyType keeps its value.
                if (mat[i].name == data.face)
                {
                    mat[i].SetTexture("_MainTex", data.tex);
                    MainFrame.histroyType = MainFrame.HistroyType.None;
                    break;
                }
            }
        }
        else if (objName.Contains("floor"))
        {
            GameObject.Find(objName).GetComponent<MeshRenderer>().material.SetTexture("_MainTex", data.tex);
            MainFrame.histroyType = MainFrame.HistroyType.None;
        }
        CommonUtils.SetLog("撤销回复墙地的材质+恢复/撤销到那一步就修改那一步的订单数据");
    }
    private static void ModelMgr(string objName, HistroyData data, Visiable able)
    {
        GameObject obj = FindObj(objName);
        // If no model is found, the method returns without touching MainFrame state.
        if (!obj)
        {
            return;
        }
        obj.transform.position = data.position;
        obj.transform.localScale = data.scale;
        obj.transform.eulerAngles = data.anagle;
        MainFrame.histroyType = MainFrame.HistroyType.None;
        // Visiable.visi shows the model, and unvisi hides it.
        switch (able)
        {
            case Visiable.visi:
                obj.SetActive(true);
                break;
            case Visiable.unvisi:
                obj.SetActive(false);
                break;
        }
        MainFrame.histroyType = MainFrame.HistroyType.None;
        MainFrame.openType = MainFrame.OpenType.noraml;
    }
}

public class HistroyData
{
    public Vector3 position;
    public Vector3 scale;
    public Vector3 anagle;
    public Texture2D tex;

    public string modelID;
    public string type;
    public string face;
    public string objName;
    public string typeKey;
    public HistroyRecodMgr.MgrType mgrType;
    public JsonData json;
}
