/*
 * Stores one material edit as an undo step of a CommType kind. Each constructor sets the type and
 * fills only the fields that kind reads. Revoke and Recovery branch on the type. Build and Cleans
 * go through MatsUtil. Change goes through HouseDeco. AttriChange and WidthChange rewrite the
 * surface's MatsUtil record and dispatch editor messages. FloorChange builds a fresh MatInfoEx
 * from a stored texture. For FloorChange, redo applies floorHFTexture, which Revoke captures, so
 * it relies on undo running first.
 */
using UnityEngine;

public class MatChangeComm : BaseCommand
{
    /// <summary>
    /// The kind picks which constructor's fields hold data and which branch Revoke and Recovery
    /// take.
    /// </summary>
    public enum CommType
    {
        Change,
        Build,
        Delete,
        AttriChange,
        WidthChange,
        Cleans,
        FloorChange
    }
    CommType type;
    /// <summary>
    /// For Build, onReMaterial is the record before the edit and onReMaterialRe the record after
    /// it.
    /// </summary>
    public MatInfoEx onReMaterial;

    public MatInfoEx onReMaterialRe;

    /// <summary>
    /// For Cleans, cleanInfo is set again on undo, and hitobj is cleared again on redo.
    /// </summary>
    public MatInfoEx cleanInfo;
    public GameObject hitobj;
    
    /// <summary>
    /// If the floorobj reference is null or its object is destroyed, floorStr is used to find the
    /// floor again by name.
    /// </summary>
    public GameObject floorobj;
    public string floorStr;
    public string floortexID;
    public string floorCXtexId;
    //记录一个材质模块
    public MessageDef.OnReMaterial onReMat;
    public MessageDef.OnEditorFloorTile onReAttribute;
    public MessageDef.OnEditorWidthTile onReWidthRe;
    /// <summary>
    /// These hold the values from before an AttriChange or WidthChange; Revoke restores them, while
    /// Recovery reads the new values from the message fields.
    /// </summary>
    public float linewidth;
    public float x_move;
    public float y_move;
    public float angle_move;
    public EnumList.AlignmentType alitype;
    public Texture ChangTexture;
    /// <summary>
    /// floorCXTexture is applied on undo. floorHFTexture is read from the floor during undo and
    /// applied on redo.
    /// </summary>
    public Texture floorCXTexture;

    public Texture floorHFTexture;
    //创建一个模块
    public MatChangeComm(MatInfoEx oldEx,MatInfoEx newEx)
    {
        type = CommType.Build;
        onReMaterial = oldEx;
        onReMaterialRe = newEx;
    }
    public MatChangeComm(Texture tex,MessageDef.OnReMaterial preMat)
    {
        type = CommType.Change;
        ChangTexture = tex;
        onReMat = preMat;
        onReMat = preMat;
    }
    /// <summary>
    /// The four leading arguments are the old offsets, angle and alignment; arg carries the new
    /// ones.
    /// </summary>
    public MatChangeComm(float xMove, float yMove, float angleMove, EnumList.AlignmentType _type,MessageDef.OnEditorFloorTile arg)
    {
        x_move = xMove;
        y_move = yMove;
        angle_move = angleMove;
        alitype = _type;
        type = CommType.AttriChange;
        onReAttribute = arg;
    }

    /// <summary>
    /// oldInfo is the grout width from before the edit; arg.arg_width is the width after it.
    /// </summary>
    public MatChangeComm(float oldInfo, MessageDef.OnEditorWidthTile arg)
    {
        type = CommType.WidthChange;
        onReWidthRe = arg;
        linewidth = oldInfo;
    }

    public MatChangeComm(MatInfoEx info,GameObject hit)
    {
        type = CommType.Cleans;
        cleanInfo = info;
        hitobj = hit;
    }

    /// <summary>
    /// texID is written into mainTexIds when FloorChange is redone.
    /// </summary>
    public MatChangeComm(Texture tex,GameObject hit,string str,string texID)
    {
        type = CommType.FloorChange;
        floorCXTexture = tex;
        floorobj = hit;
        floorStr = str;
        floortexID = texID;
    }

    public void Forward()
    {
    }

    public void Revoke()
    {
        Debug.Log(type);
        if (type == CommType.Build)
        {
            // With no earlier record, undo resets the surface to DHConfig.wallMat3D and drops its
            // MatsUtil entry by object name.
            if (this.onReMaterial != null)
            {
                Singleton<MatsUtil>.Instance.SetMat(onReMaterial, null);
            }else
            {
                if (onReMaterialRe.obj!=null)
                {
                    onReMaterialRe.obj.GetComponent<MeshRenderer>().material = DHConfig.wallMat3D;
                    Singleton<MatsUtil>.Instance.Remove(onReMaterialRe.obj.name);

                    // Surfaces whose names contain "T_Plane" also get a mid-gray color, 150 in
                    // each channel, on the reset material.
                    if (onReMaterialRe.obj.name.Contains("T_Plane"))
                        onReMaterialRe.obj.GetComponent<MeshRenderer>().material.color =new Color32(150,150,150,255);
                }
            }
        }
        else
        {
            if(type == CommType.Change)
            {
                HouseDeco.OnReTexChangge(ChangTexture, onReMat);
            }
            else if (type == CommType.Cleans)
            {
                Singleton<MatsUtil>.Instance.SetMat(cleanInfo,null);
            }
            else if (type == CommType.AttriChange)
            {
                SetAttribute(x_move, y_move, angle_move, alitype);
            }
            else if (type == CommType.WidthChange)
            {
                SetWidth(linewidth);
            }else if (type == CommType.FloorChange)
            {
                if (floorobj!=null)
                {
                    MatInfoEx infoEx;
                        // The current texture is read before SetMat replaces it, so Recovery can
                        // put it back.
                        floorHFTexture = floorobj.GetComponent<MeshRenderer>().material.mainTexture;
                        infoEx = new MatInfoEx(new System.Collections.Generic.List<Texture> { floorCXTexture }, floorobj,
                            EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp, 0, 0, 0, 1, 0.6f, 0.6f);
                    Singleton<MatsUtil>.Instance.SetMat(infoEx,floorobj);
                    // This is read from the renderer after SetMat, so it names whatever texture
                    // the floor shows once SetMat has run.
                    infoEx.matUVInfo.mainTexIds = new System.Collections.Generic.List<string> { floorobj.GetComponent<MeshRenderer>().material.mainTexture.name };
                    infoEx.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                }else
                {
                // The object is found by the name given at construction, and the result is stored
                // for later calls.
                floorobj = GameObject.Find(floorStr);
                if ( floorobj!= null)
                {
                    floorCXtexId = floorobj.GetComponent<MeshRenderer>().material.mainTexture.name;
                    floorHFTexture = floorobj.GetComponent<MeshRenderer>().material.mainTexture;
                        MatInfoEx infoEx;
                        infoEx = new MatInfoEx(new System.Collections.Generic.List<Texture> { floorCXTexture }, floorobj,
                            EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp, 0, 0, 0, 1, 0.6f, 0.6f);
                    Singleton<MatsUtil>.Instance.SetMat(infoEx,floorobj);
                        infoEx.matUVInfo.mainTexIds = new System.Collections.Generic.List<string> { floorobj.GetComponent<MeshRenderer>().material.mainTexture.name };
                        infoEx.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                    }
                }
            }
        }
    }
    public void Recovery()
    {
        if (type == CommType.Build)
        {
            // Redo of Build sets the after-edit record again, whether or not an earlier record
            // existed.
            Singleton<MatsUtil>.Instance.SetMat(onReMaterialRe, null);
        }
        else
        {
            if (type == CommType.Change)
            {
                HouseDeco.OnTexChangge(onReMat);
            }
            else if (type == CommType.AttriChange)
            {
                SetAttribute(onReAttribute.arg_x, onReAttribute.arg_y, onReAttribute.arg_angle, onReAttribute.arg_alignMent);
            }
            else if (type == CommType.WidthChange)
            {
                SetWidth(onReWidthRe.arg_width);
            }
            else if (type == CommType.Cleans)
            {
                // Redo of Cleans removes the record, puts the wall material back and closes
                // UIRegionalSetting.
                Singleton<MatsUtil>.Instance.Remove(hitobj.name);
                hitobj.GetComponent<MeshRenderer>().material = DHConfig.wallMat3D;
                CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting);
            }else if (type == CommType.FloorChange)
            {
                // Redo uses the texture captured by Revoke and the texture ID given at
                // construction.
                if (floorobj!=null)
                {
                        MatInfoEx infoEx;
                        infoEx = new MatInfoEx(new System.Collections.Generic.List<Texture> { floorHFTexture }, floorobj,
                            EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp, 0, 0, 0, 1, 0.6f, 0.6f);
                    Singleton<MatsUtil>.Instance.SetMat(infoEx,floorobj);
                    infoEx.matUVInfo.mainTexIds = new System.Collections.Generic.List<string> { this.floortexID };
                    infoEx.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                }else
                {
                floorobj = GameObject.Find(floorStr);
                if ( floorobj!= null)
                {
                        MatInfoEx infoEx;
                        infoEx = new MatInfoEx(new System.Collections.Generic.List<Texture> { floorHFTexture }, floorobj,
                            EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp, 0, 0, 0, 1, 0.6f, 0.6f);
                    Singleton<MatsUtil>.Instance.SetMat(infoEx,floorobj);
                        infoEx.matUVInfo.mainTexIds = new System.Collections.Generic.List<string> { this.floortexID };
                        infoEx.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts offset, angle and alignment on the surface's record first, so that
    /// HouseDeco.OnTilePropertyChange finds nothing to record; the message then lays the UVs and
    /// moves the settings panel's sliders.
    /// </summary>
    void SetAttribute(float x, float y, float angle, EnumList.AlignmentType ali)
    {
        // The surface is looked up by name in MatsUtil, so it must still have an entry.
        MatUVInfo uv = Singleton<MatsUtil>.Instance.Get(onReAttribute.arg_obj.name).matUVInfo;
        uv.ofstX = x;
        uv.ofstY = y;
        uv.angle = angle;
        uv.aliType = ali;
        // Handlers registered in SystemEvt.EventRegister receive this message, including
        // HouseDeco.OnTilePropertyChange.
        MessageInterface<MessageDef.OnEditorFloorTile>.Dispatch(new MessageDef.OnEditorFloorTile() { arg_obj = onReAttribute.arg_obj, arg_x = x, arg_y = y, arg_angle = angle, arg_alignMent = ali });
    }

    /// <summary>
    /// Lays the tile texture again with the grout width; the message then moves the settings
    /// panel's slider, and HouseDeco.OnTileWidthChange finds nothing to record.
    /// </summary>
    void SetWidth(float width)
    {
        MatInfoEx info = Singleton<MatsUtil>.Instance.Get(onReWidthRe.arg_obj.name);
        info.matUVInfo.lineWidth = width;
        // SetMat with one argument lays the tile again with the stored grout width; a width of 0
        // is passed through unchanged.
        Singleton<MatsUtil>.Instance.SetMat(info);
        MessageInterface<MessageDef.OnEditorWidthTile>.Dispatch(new MessageDef.OnEditorWidthTile() { arg_obj = onReWidthRe.arg_obj, arg_width = width });
    }
}
