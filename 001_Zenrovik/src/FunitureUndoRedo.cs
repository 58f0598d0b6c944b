/*
 * Undo and redo for an edit to one furniture model, or to many in an AllDelete, each recorded as a
 * ModelUndoRedo snapshot: pre* fields hold the state before the edit, and position, scale and
 * anagle hold the state after it or the placement. AllDelete uses the modelinfos list; every other
 * type uses the single modelinfo. By type, Revoke and Recovery restore parts of the transform,
 * reactivate the object, pass it to ModelSelect.ReDelete(true), or for a replacement swap between
 * the old object in pretran and the new one in tran. Models that return to the scene are counted
 * into BuildAsset's quotation lists.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class FunitureUndoRedo : FunitureCommand, BaseCommand
{
    public int num;
    public EnumList.FunitureRedoUndo type;
    public ModelUndoRedo modelinfo;
    /// <summary>
    /// Starts as an empty list, so a command built from a single snapshot has nothing to loop over
    /// if it is given the AllDelete type.
    /// </summary>
    public List<ModelUndoRedo> modelinfos = new List<ModelUndoRedo>();

    /// <summary>
    /// Single-model constructor; modelinfos keeps its empty default.
    /// </summary>
    public FunitureUndoRedo(ModelUndoRedo info, EnumList.FunitureRedoUndo commandtype = EnumList.FunitureRedoUndo.FunitureRedoUndo_Add)
    {
        this.modelinfo = info;
        this.type = commandtype;
    }

    public void SetNumIndex(int index)
    {
        num = index;
    }

    /// <summary>
    /// List constructor: modelinfo stays null, and in Revoke and Recovery only the AllDelete
    /// branches, which return early, read the list instead of modelinfo.
    /// </summary>
    public FunitureUndoRedo(List<ModelUndoRedo> infos, EnumList.FunitureRedoUndo commandtype = EnumList.FunitureRedoUndo.FunitureRedoUndo_Add)
    {
        this.modelinfos = infos;
        this.type = commandtype;
    }

    public void Forward()
    {
    }

    public void Revoke()
    {
        // Turns off every active OpenGLOutLine in the scene before any undo, whatever the type.
        foreach(var go in GameObject.FindObjectsOfType<OpenGLOutLine>())
        {
            go.enabled=false;
        }
        // Undoing a bulk delete puts each model back at its placement, shows it, syncs its
        // TuoDongRecord and counts its goods again; the return skips the view switch and all
        // single-model steps below.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.position = new Vector3(info.position.x, info.position.y, info.position.z);
                info.tran.localScale = new Vector3(info.scale.x, info.scale.y, info.scale.z);
                info.tran.eulerAngles = new Vector3(info.anagle.x, info.anagle.y, info.anagle.z);
                info.tran.gameObject.SetActive(true);

                if (info.tran && info.tran.GetComponent<TuoDongRecord>())
                {
                    info.tran.GetComponent<TuoDongRecord>().RevokeOrRecovery();
                }

                // Same counting rule as CountForList: a known id adds one to its count, while a
                // new id is appended with its name and starts at 1. A model without json is left
                // out of the count.
                if (info.tran.gameObject.GetComponent<ModelSelect>().json != null)
                {
                    var id = info.tran.gameObject.GetComponent<ModelSelect>().json["data"]["id"].ToString();
                    if (BuildAsset.excelIDs.Contains(id))
                    {
                        BuildAsset.countDic[id] += 1;
                    }
                    else
                    {
                        BuildAsset.excelIDs.Add(id);
                        BuildAsset.excelNames.Add(info.tran.gameObject.GetComponent<ModelSelect>().json["data"]["name"].ToString());
                        BuildAsset.countDic[id] = 1;
                    }
                }
            }
            return;
        }
        else
        {
            // Roof models force the top view and wall models the 3D view; for other models undo
            // leaves the view as it is, whereas Recovery falls back to the snapshot's viewtype.
            if (modelinfo.tran != null && modelinfo.tran.gameObject && modelinfo.tran.GetComponent<TuoDongRoof>())
            {
                ViewState.OnViewState(EnumList.ViewType.Top);
            }else if (modelinfo.tran != null && modelinfo.tran.gameObject && modelinfo.tran.GetComponent<TuoDongQiangMian>())
            {
                ViewState.OnViewState(EnumList.ViewType.ThreeD);
            }
        }
        // Undoing a replacement brings back the replaced object (pretran) at the stored placement
        // and counts it, then sends the replacement (tran) through ReDelete(true); the return
        // skips the TuoDongRecord sync at the end.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_TihuanModel)
        {
            if (modelinfo.tran != null && modelinfo.tran.gameObject)
            {
                modelinfo.pretran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
                modelinfo.pretran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
                modelinfo.pretran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);
                modelinfo.pretran.gameObject.SetActive(true);
                CountForList(modelinfo.pretran.GetComponent<ModelSelect>().json);

                modelinfo.tran.GetComponent<ModelSelect>().ReDelete(true);
            }
            return;
        }
        // Deselect before changing the transform; the replacement branch above returns before
        // reaching this.
        if (modelinfo.tran != null && modelinfo.tran.gameObject)
        {
            modelinfo.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
        }

        // Compares with the enum member whose underlying value is 0. This branch restores position
        // and scale but not rotation, shows the model and counts its goods, while the matching
        // Recovery branch hides it with ReDelete(true).
        if (type == 0)
        {
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
            modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
            debug(modelinfo);
            modelinfo.tran.gameObject.SetActive(true);
            CountForList(modelinfo.tran.GetComponent<ModelSelect>().json);
        }
        else
        {
            // Undoing an add deselects the model and hides it through ReDelete(true), with
            // outlines switched off once more.
            if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Add)
            {
                foreach (var go in GameObject.FindObjectsOfType<OpenGLOutLine>())
                {
                    go.enabled = false;
                }
                if (modelinfo.tran != null && modelinfo.tran.gameObject)
                {
                    modelinfo.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
                    modelinfo.tran.gameObject.GetComponent<ModelSelect>().ReDelete(true);
                }

                debug(modelinfo);
            }

            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate)
            {
                // Position, scale and angle all come from the pre* values.
                modelinfo.tran.position = new Vector3(modelinfo.preposition.x, modelinfo.preposition.y, modelinfo.preposition.z);
                modelinfo.tran.localScale = new Vector3(modelinfo.prescale.x, modelinfo.prescale.y, modelinfo.prescale.z);
                modelinfo.tran.eulerAngles = new Vector3(modelinfo.preanagle.x, modelinfo.preanagle.y, modelinfo.preanagle.z);

                modelinfo.tran.gameObject.SetActive(true);
                debug(modelinfo);
            }
            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate_Roof)
            {
                // Roof rotate undo restores scale and rotation but leaves position and the active
                // state alone.
                modelinfo.tran.localScale = new Vector3(modelinfo.prescale.x, modelinfo.prescale.y, modelinfo.prescale.z);
                modelinfo.tran.eulerAngles = new Vector3(modelinfo.preanagle.x, modelinfo.preanagle.y, modelinfo.preanagle.z);
                debug(modelinfo);
            }
            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Roof)
            {
                // Roof move undo restores position only.
                modelinfo.tran.position = new Vector3(modelinfo.preposition.x, modelinfo.preposition.y, modelinfo.preposition.z);
                modelinfo.tran.gameObject.SetActive(true);
                debug(modelinfo);
            }
            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Wall)
            {
                // Wall move undo restores position and rotation but not scale.
                modelinfo.tran.position = new Vector3(modelinfo.preposition.x, modelinfo.preposition.y, modelinfo.preposition.z);
                modelinfo.tran.eulerAngles = new Vector3(modelinfo.preanagle.x, modelinfo.preanagle.y, modelinfo.preanagle.z);
                modelinfo.tran.gameObject.SetActive(true);
                debug(modelinfo);
            }
            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Rotate)
            {
                // Rotation only.
                modelinfo.tran.eulerAngles = new Vector3(modelinfo.preanagle.x, modelinfo.preanagle.y, modelinfo.preanagle.z);
                debug(modelinfo);
                modelinfo.tran.gameObject.SetActive(true);
            }
            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_UpDown)
            {
                // Only height rolls back: a model now at (4, 2, 1) with preposition.y = 0 ends at
                // (4, 0, 1).
                Vector3 pos = modelinfo.tran.position;
                pos.y = modelinfo.preposition.y;
                modelinfo.tran.position = pos;
                modelinfo.tran.gameObject.SetActive(true);
                debug(modelinfo);
            }
            else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Move)
            {
                // Full position from before the move; scale and rotation stay as they are.
                modelinfo.tran.position = new Vector3(modelinfo.preposition.x, modelinfo.preposition.y, modelinfo.preposition.z);
                modelinfo.tran.gameObject.SetActive(true);
                debug(modelinfo);
            }
        }

        // Runs for every type that did not return early, including any not matched above, to sync
        // the model's TuoDongRecord.
        if (modelinfo.tran && modelinfo.tran.GetComponent<TuoDongRecord>())
        {
            modelinfo.tran.GetComponent<TuoDongRecord>().RevokeOrRecovery();
        }
    }

    public void Recovery()
    {
        // Redoing a bulk delete hides each remaining model with ReDelete(true) and syncs its
        // TuoDongRecord, then returns before the single-model steps.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                if (info.tran != null && info.tran.gameObject)
                {
                    info.tran.gameObject.GetComponent<ModelSelect>().ReDelete(true);
                }

                if (info.tran && info.tran.GetComponent<TuoDongRecord>())
                {
                    info.tran.GetComponent<TuoDongRecord>().RevokeOrRecovery();
                }
            }

            return;
        }
        // Roof models use the top view, wall models the 3D view, and any other model the view
        // stored in its snapshot.
        if (modelinfo.tran != null && modelinfo.tran.gameObject && modelinfo.tran.GetComponent<TuoDongRoof>())
        {
            ViewState.OnViewState(EnumList.ViewType.Top);
        }
       else  if (modelinfo.tran != null && modelinfo.tran.gameObject && modelinfo.tran.GetComponent<TuoDongQiangMian>())
        {
            ViewState.OnViewState(EnumList.ViewType.ThreeD);
        }
        else
        {
            ViewState.OnViewState(modelinfo.viewtype);
        }
        if (modelinfo.tran != null && modelinfo.tran.gameObject)
        {
            modelinfo.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
        }
        // Redoing an add shows the model again, restores its position and scale (rotation is left
        // as is) and counts its goods by the CountForList rule; no later type check matches Add,
        // so control goes on to the TuoDongRecord sync.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Add)
        {
            modelinfo.tran.gameObject.SetActive(true);
            modelinfo.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
            modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);

            if (modelinfo.tran.gameObject.GetComponent<ModelSelect>().json != null)
            {
                var id = modelinfo.tran.gameObject.GetComponent<ModelSelect>().json["data"]["id"].ToString();
                if (BuildAsset.excelIDs.Contains(id))
                {
                    BuildAsset.countDic[id] += 1;
                }
                else
                {
                    BuildAsset.excelIDs.Add(id);
                    BuildAsset.excelNames.Add(modelinfo.tran.gameObject.GetComponent<ModelSelect>().json["data"]["name"].ToString());
                    BuildAsset.countDic[id] = 1;
                }
            }
        }
        else if (type == 0)
        {
            // Redo for the zero-valued type hides the model, the reverse of its Revoke branch.
            if (modelinfo.tran != null && modelinfo.tran.gameObject)
            {
                modelinfo.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
                modelinfo.tran.gameObject.GetComponent<ModelSelect>().ReDelete(true);
            }
            debug(modelinfo);
        }

        // Redoing a replacement places and shows the new object (tran), counts it and hides the
        // old one (pretran) with ReDelete(true); like the undo, it returns before the sync.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_TihuanModel)
        {
            if (modelinfo.tran != null && modelinfo.tran.gameObject)
            {
                modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
                modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
                modelinfo.tran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);
                modelinfo.tran.gameObject.SetActive(true);
                CountForList(modelinfo.tran.GetComponent<ModelSelect>().json);

                modelinfo.pretran.GetComponent<ModelSelect>().ReDelete(true);
            }
            return;
        }
        // Applies all three after values and reactivates the model.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate)
        {
            modelinfo.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y,modelinfo.position.z);
            modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
            modelinfo.tran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);

            modelinfo.tran.gameObject.SetActive(true);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate_Roof)
        {
            // Scale and rotation only, mirroring the roof undo.
            modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
            modelinfo.tran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);
            debug(modelinfo);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Roof)
        {
            // Roof move redo sets position only.
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
            modelinfo.tran.gameObject.SetActive(true);
            debug(modelinfo);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Wall)
        {
            // Wall move redo sets position and rotation.
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
            modelinfo.tran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);
            modelinfo.tran.gameObject.SetActive(true);
            debug(modelinfo);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Rotate)
        {
            // Rotation only.
            modelinfo.tran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);
            modelinfo.tran.gameObject.SetActive(true);
            debug(modelinfo);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_UpDown)
        {
            // Height only, taken from position.y; x and z stay where they are.
            Vector3 pos = modelinfo.tran.position;
            pos.y = modelinfo.position.y;
            modelinfo.tran.position = pos;
            modelinfo.tran.gameObject.SetActive(true);
            debug(modelinfo);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_Move)
        {
            // Copies all three components into the current position, so the result equals position
            // outright.
            Vector3 pos = modelinfo.tran.position;
            pos.x = modelinfo.position.x;
            pos.y = modelinfo.position.y;
            pos.z= modelinfo.position.z;
            modelinfo.tran.position = pos;
            modelinfo.tran.gameObject.SetActive(true);
            debug(modelinfo);
        }
        // Same closing TuoDongRecord sync as in Revoke.
        if (modelinfo.tran && modelinfo.tran.GetComponent<TuoDongRecord>())
        {
            modelinfo.tran.GetComponent<TuoDongRecord>().RevokeOrRecovery();
        }
    }

    /// <summary>
    /// 撤销清理
    /// </summary>
    public void Clear()
    {
        // Destroys only the single model's object, at once; entries in modelinfos are not touched.
        if (modelinfo != null && modelinfo.tran != null && modelinfo.tran.gameObject)
        {
            GameObject.DestroyImmediate(modelinfo.tran.gameObject);
        }
    }

    /// <summary>
    /// Counts a placed or restored model's goods (its json) in the goods list of the Excel quotation.
    /// </summary>
    public static void CountForList(JsonData json)
    {
        // Reads id and name from json["data"]; a null json is ignored. excelIDs and excelNames
        // each gain one entry per new id, so they stay index-aligned, and countDic holds the
        // running count: the first model with id A sets its count to 1, a second raises it to 2.
        if (json == null)
        {
            return;
        }
        string id = json["data"]["id"].ToString();
        if (BuildAsset.excelIDs.Contains(id))
        {
            BuildAsset.countDic[id] += 1;
        }
        else
        {
            BuildAsset.excelIDs.Add(id);
            BuildAsset.excelNames.Add(json["data"]["name"].ToString());
            BuildAsset.countDic[id] = 1;
        }
    }

    public void debug(ModelUndoRedo modelinfo)
    {
    }
}
