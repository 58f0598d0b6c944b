using UnityEngine;

/// <summary>
/// On each face of a structural part: a click selects the whole part (outline on, size panel
/// open). lastEelecObj is the part selected last, null when none is.
/// </summary>
public class JieGouDrag : SelecteUtil
{
    public static GameObject lastEelecObj;

    void OnMouseDown()
    {
        if (ShareFunction.CursorOnGUI) return;
        Selecte();
    }

    GameObject Part
    {
        get { return transform.parent != null ? transform.parent.gameObject : gameObject; }
    }

    /// <summary>
    /// Panel type of the part, read from its name (zhuzi, hengliang or ditai).
    /// </summary>
    EnumList.AttrNameType AttrType
    {
        get
        {
            string name = Part.name;
            if (name.Contains("hengliang")) return EnumList.AttrNameType.struct_hengliang;
            if (name.Contains("ditai")) return EnumList.AttrNameType.struct_ditai;
            return EnumList.AttrNameType.struct_zhuzi;
        }
    }

    public override void Selecte()
    {
        if (lastEelecObj == Part && IsSelected) return;
        SelecteUtil.UnSelecteAll();
        base.Selecte();
        lastEelecObj = Part;
        MergeDrag.targetObject = Part;
        OpenGLOutLine outLine = Part.GetComponent<OpenGLOutLine>();
        if (outLine != null)
        {
            outLine.enabled = true;
        }
        ModelAttribute_Struc.GetAttributevalue(AttrType, Part);
    }

    public override void UnSelecte()
    {
        base.UnSelecte();
        OpenGLOutLine outLine = Part.GetComponent<OpenGLOutLine>();
        if (outLine != null)
        {
            outLine.enabled = false;
        }
        if (lastEelecObj == Part)
        {
            lastEelecObj = null;
            CommonUtils.CloseAttr(AttrType);
        }
    }

    /// <summary>
    /// The Delete key: the part is removed as one undo step, which JieGouCommand builds again.
    /// </summary>
    public override void Delete()
    {
        Transform part = Part.transform;
        JieGouInfo info = part.GetComponent<JieGouInfo>();
        GoodData goodData = new GoodData { goodType = info.goodID, position = part.position, angle = part.eulerAngles, scale = part.localScale };
        UnSelecte();
        CollectCommandManager.ForwardCommand(new JieGouCommand(new JieGouCommandData(info.guid, goodData, part), new JieGouCommandData(info.guid, goodData, part, true)));
        Destroy(part.gameObject);
    }
}
