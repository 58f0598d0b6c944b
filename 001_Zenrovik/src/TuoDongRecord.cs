using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Undo recorder of one placed model. It keeps the model's pose before the current edit (the
/// origin) and, when an edit ends, pushes an undo command holding the origin and the new pose;
/// the new pose then becomes the origin of the next edit.
/// </summary>
public class TuoDongRecord : MonoBehaviour
{
    /// <summary>
    /// Set while the model belongs to a combination; commbinaryguid is its key in DataMgr.GroupGos.
    /// </summary>
    public bool IsCommbinary = false;
    public string commbinaryguid = "";

    private Vector3 originPosition;
    private Vector3 originAngle;
    private Vector3 originScale;

    void Start()
    {
        SetOriginPositon();
        SetOriginAngle();
        SetOriginScale();
    }

    void Update()
    {
        // While the new model follows the mouse to its place, the origin follows with it, so the
        // first edit after placing starts from where it was put down.
        if (DowningMoveCtr.follow && DowningMoveCtr.obj == gameObject)
        {
            SetOriginPositon();
            SetOriginAngle();
            SetOriginScale();
        }
    }

    public void SetOriginPositon()
    {
        originPosition = transform.position;
    }

    public void SetOriginAngle()
    {
        originAngle = transform.eulerAngles;
    }

    public void SetOriginScale()
    {
        originScale = transform.localScale;
    }

    /// <summary>
    /// A snapshot of the model: the origin as pre*, the present pose as position, scale and angle.
    /// </summary>
    public ModelUndoRedo AddModelUndoRedo()
    {
        ModelUndoRedo undo = new ModelUndoRedo();
        ModelInfo modelInfo = GetComponent<ModelInfo>();
        ModelSelect select = GetComponent<ModelSelect>();
        if (modelInfo != null)
        {
            undo.info = modelInfo.info;
        }
        if (select != null)
        {
            undo.json = select.json;
            undo.type = select.type;
        }
        undo.position = transform.position;
        undo.scale = transform.localScale;
        undo.anagle = transform.eulerAngles;
        undo.preposition = originPosition;
        undo.prescale = originScale;
        undo.preanagle = originAngle;
        undo.viewtype = EnumList.viewMode;
        undo.guidname = gameObject.name;
        undo.tran = transform;
        undo.iscommbinary = IsCommbinary;
        undo.combinaryguid = commbinaryguid;
        return undo;
    }

    /// <summary>
    /// Pushes an undo step of the given kind for this model, unless its pose did not change.
    /// </summary>
    public void AddUndoRedo(EnumList.FunitureRedoUndo type)
    {
        if (!Changed())
        {
            return;
        }
        FunitureUndoRedo command = new FunitureUndoRedo(AddModelUndoRedo(), type);
        command.SetNumIndex(CollectCommandManager.curnodenum + 1);
        CollectCommandManager.ForwardCommand(command);
        DataMgr.AddFunitureCommand(command);
        RevokeOrRecovery();
    }

    /// <summary>
    /// Pushes one undo step for the whole combination this model belongs to; a model whose
    /// combination is not registered is recorded alone.
    /// </summary>
    public void AddCombiaryUndoRedo(EnumList.FunitureRedoUndo type)
    {
        List<TuoDongRecord> records = new List<TuoDongRecord>();
        List<Transform> group;
        if (DataMgr.GroupGos.TryGetValue(commbinaryguid, out group))
        {
            foreach (Transform member in group)
            {
                TuoDongRecord record = member != null ? member.GetComponent<TuoDongRecord>() : null;
                if (record != null)
                {
                    records.Add(record);
                }
            }
        }
        if (records.Count == 0)
        {
            records.Add(this);
        }
        if (!records.Exists(r => r.Changed()))
        {
            return;
        }
        List<ModelUndoRedo> infos = new List<ModelUndoRedo>();
        foreach (TuoDongRecord record in records)
        {
            infos.Add(record.AddModelUndoRedo());
        }
        FunitureCombinaryUndoRedo command = new FunitureCombinaryUndoRedo(infos, type);
        CollectCommandManager.ForwardCommand(command);
        DataMgr.AddFunitureCommand(command);
        foreach (TuoDongRecord record in records)
        {
            record.RevokeOrRecovery();
        }
    }

    /// <summary>
    /// After an undo or redo (or a recorded edit) the present pose becomes the origin, for every
    /// recorder on the model (placing a model can add a second one).
    /// </summary>
    public void RevokeOrRecovery()
    {
        foreach (TuoDongRecord record in GetComponents<TuoDongRecord>())
        {
            record.SetOriginPositon();
            record.SetOriginAngle();
            record.SetOriginScale();
        }
    }

    private bool Changed()
    {
        return transform.position != originPosition || transform.eulerAngles != originAngle || transform.localScale != originScale;
    }
}
