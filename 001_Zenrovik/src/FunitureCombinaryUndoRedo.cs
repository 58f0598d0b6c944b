/*
 * Undo and redo for an operation on a group of furniture models at once, each captured as a
 * ModelUndoRedo snapshot holding a live Transform, the before values (preposition, prescale,
 * preanagle) and the after or placement values (position, scale, anagle). Revoke and Recovery both
 * switch the view to the first snapshot's viewtype and then branch on the command type. By type
 * they restore transforms, reactivate objects, pass objects to ModelSelect.ReDelete(false), or
 * rebuild or dissolve a group in DataMgr. Both then call TuoDongRecord.RevokeOrRecovery on each
 * object that has one, and Clear destroys the snapshotted objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunitureCombinaryUndoRedo : FunitureCommand, BaseCommand
{
    /// <summary>
    /// Picks the branch Revoke and Recovery run; a value none of the group kinds below match, such
    /// as the default FunitureRedoUndo_Add, runs only the view switch, Revoke's deselect step and
    /// the closing TuoDongRecord loop.
    /// </summary>
    public EnumList.FunitureRedoUndo type;
    public ModelUndoRedo modelinfo;
    public Transform tran;
    public GameObject obj;
    /// <summary>
    /// One snapshot per grouped model; the constructor keeps the caller's list by reference rather
    /// than copying it, so later changes to that list show up here.
    /// </summary>
    public List<ModelUndoRedo> modelinfos;

    public FunitureCombinaryUndoRedo(List<ModelUndoRedo> infos, EnumList.FunitureRedoUndo commandtype = EnumList.FunitureRedoUndo.FunitureRedoUndo_Add)
    {
        this.modelinfos = infos;
        this.type = commandtype;
    }

    public void Forward()
    {
    }

    /// <summary>
    /// Undo: the add and delete kinds use the placement values, while the move, rotate and height
    /// kinds roll back to the pre* values.
    /// </summary>
    public void Revoke()
    {
        // The whole group shares one view, taken from the first snapshot.
        if (modelinfos != null && modelinfos.Count > 0)
        {
            ViewState.OnViewState(modelinfos[0].viewtype);
        }
        for(int i =0;i< modelinfos.Count;i++)
        {
            var info = modelinfos[i];
            // The Unity object test also skips snapshots whose object has been destroyed, not only
            // null references.
            if (info.tran != null && info.tran.gameObject)
            {
                info.tran.gameObject.GetComponent<ModelSelect>().UnSelecte();
            }
        }
        // Undoing a group delete puts each object back at its stored placement and shows it again.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryDelete)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.position = new Vector3(info.position.x, info.position.y, info.position.z);
                info.tran.localScale = new Vector3(info.scale.x, info.scale.y, info.scale.z);
                info.tran.eulerAngles = new Vector3(info.anagle.x, info.anagle.y, info.anagle.z);
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryAdd)
        {
            // Undoing a group add goes through ModelSelect.ReDelete(false), the same call Recovery
            // uses to redo a group delete; destroyed objects are skipped.
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                if (info.tran!=null&& info.tran.gameObject)
                {
                    info.tran.gameObject.GetComponent<ModelSelect>().ReDelete(false);
                }
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMoveOrRotate ||
            type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryRotate)
        {
            // Both MoveOrRotate and Rotate restore all three before values, so undoing a rotate
            // also resets position and scale to their earlier state.
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.position = new Vector3(info.preposition.x, info.preposition.y,info.preposition.z);
                info.tran.localScale = new Vector3(info.prescale.x, info.prescale.y, info.prescale.z);
                info.tran.eulerAngles = new Vector3(info.preanagle.x, info.preanagle.y, info.preanagle.z);
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMove)
        {
            // Move undo touches position only; scale and rotation keep their current values.
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.position = new Vector3(info.preposition.x, info.preposition.y, info.preposition.z);
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryUpDown)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                // Only height is rolled back: a model now at (2, 5, 3) with preposition.y = 1 ends
                // at (2, 1, 3).
                Vector3 pos = info.tran.position;
                pos.y = info.preposition.y;
                info.tran.position = pos;
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if(type == EnumList.FunitureRedoUndo.FunitureRedoUndo_RemoveGroup)
        {
            // Undoing a group removal rebuilds the group: each object is put under the group's
            // parent from DataMgr.GroupParentGO, and its TuoDongFloor, OpenGLOutLine and
            // TuoDongRecord components, where present, are flagged as grouped with the snapshot's
            // guid.
            List<Transform> list = new List<Transform>();
            string key = "";
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.SetParent(DataMgr.GroupParentGO[info.combinaryguid].transform);
                if (info.tran.GetComponent<TuoDongFloor>())
                {
                    info.tran.GetComponent<TuoDongFloor>().IsCommbinary = true;
                    info.tran.GetComponent<TuoDongFloor>().commbinaryguid = info.combinaryguid;
                }
                if (info.tran.GetComponent<OpenGLOutLine>())
                {
                    info.tran.GetComponent<OpenGLOutLine>().IsCommbinary = true;
                    info.tran.GetComponent<OpenGLOutLine>().commbinaryguid = info.combinaryguid;
                }
                if (info.tran.GetComponent<TuoDongRecord>())
                {
                    info.tran.GetComponent<TuoDongRecord>().IsCommbinary = true;
                    info.tran.GetComponent<TuoDongRecord>().commbinaryguid = info.combinaryguid;
                }

                list.Add(info.tran);
                // The key ends up as the last snapshot's guid, so every snapshot is expected to
                // carry the same combinaryguid; the collected transforms are registered under it
                // after the loop.
                key = info.combinaryguid;
            }
            print(modelinfos[0]);
            DataMgr.GroupGos.Add(key, list);
        }
        // Runs after every branch, including types no branch handled, so each TuoDongRecord is
        // told about the undo.
        for (int i = 0; i < modelinfos.Count; i++)
        {
            var info = modelinfos[i];
            if (info.tran && info.tran.GetComponent<TuoDongRecord>())
            {
                info.tran.GetComponent<TuoDongRecord>().RevokeOrRecovery();
            }
        }
    }

    /// <summary>
    /// Redo switches the view the same way but, unlike Revoke, does not deselect the models first.
    /// </summary>
    public void Recovery()
    {
        if (modelinfos != null && modelinfos.Count > 0)
        {
            ViewState.OnViewState(modelinfos[0].viewtype);
        }
        // Redoing a group add places each object at its placement values and reactivates it.
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryAdd)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.position = new Vector3(info.position.x, info.position.y, info.position.z);
                info.tran.localScale = new Vector3(info.scale.x, info.scale.y, info.scale.z);
                info.tran.eulerAngles = new Vector3(info.anagle.x, info.anagle.y, info.anagle.z);
                print(info);
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryDelete)
        {

            // Redoing a group delete uses ReDelete(false), the same call that undoes a group add.
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                if (info.tran != null && info.tran.gameObject)
                {
                    info.tran.gameObject.GetComponent<ModelSelect>().ReDelete(false);
                }
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMoveOrRotate||
            type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryRotate)
        {
            // For both rotate-type kinds the after values restore position, scale and rotation
            // together.
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                info.tran.position = new Vector3(info.position.x, info.position.y, info.position.z);
                info.tran.localScale = new Vector3(info.scale.x, info.scale.y, info.scale.z);
                info.tran.eulerAngles = new Vector3(info.anagle.x, info.anagle.y, info.anagle.z);
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMove)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                // Move redo sets position only.
                info.tran.position = new Vector3(info.position.x, info.position.y, info.position.z);
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryUpDown)
        {
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];
                // Same height-only update as the undo, now taking position.y instead of
                // preposition.y.
                Vector3 pos = info.tran.position;
                pos.y = info.position.y;
                info.tran.position = pos;
                info.tran.gameObject.SetActive(true);
            }
            print(modelinfos[0]);
        }
        else if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_RemoveGroup)
        {
            // Redoing a removal clears the group flags: OpenGLOutLine is reset through
            // SetCommbinary with false, the other two components have their fields set directly,
            // and the entry keyed by the last snapshot's guid is dropped from DataMgr.GroupGos.
            string key = "";
            for (int i = 0; i < modelinfos.Count; i++)
            {
                var info = modelinfos[i];               
                if ( info.tran.GetComponent<OpenGLOutLine>())
                {
                    info.tran.GetComponent<OpenGLOutLine>().SetCommbinary(false, "");
                }
                if (info.tran.GetComponent<TuoDongFloor>())
                {
                    info.tran.GetComponent<TuoDongFloor>().IsCommbinary = false;
                    info.tran.GetComponent<TuoDongFloor>().commbinaryguid = "";
                }
                if (info.tran.GetComponent<TuoDongRecord>())
                {
                    info.tran.GetComponent<TuoDongRecord>().IsCommbinary = false;
                    info.tran.GetComponent<TuoDongRecord>().commbinaryguid = "";
                }
                key = info.combinaryguid;

            }
            DataMgr.GroupGos.Remove(key);
            print(modelinfos[0]);
        }
        // Same closing TuoDongRecord sync as in Revoke.
        for (int i = 0; i < modelinfos.Count; i++)
        {
            var info = modelinfos[i];
            if (info.tran && info.tran.GetComponent<TuoDongRecord>())
            {
                info.tran.GetComponent<TuoDongRecord>().RevokeOrRecovery();
            }
        }
    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Clear()
    {
        // Destroys each snapshotted object at once rather than at frame end, skipping null
        // snapshots and objects already destroyed; the snapshots stay in the list.
        for (int i =0; i < modelinfos.Count; i++)
        {
            var info = modelinfos[i];
            if (info != null && info.tran != null && info.tran.gameObject)
            {
                GameObject.DestroyImmediate(info.tran.gameObject);
            }
        }
    }


    public void print(ModelUndoRedo modelinfo)
    {
    }
}
