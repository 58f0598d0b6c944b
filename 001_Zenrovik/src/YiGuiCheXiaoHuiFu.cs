/*
 * Stores one add, move, rotate or destroy of a placed model as an undo step. Forward does nothing.
 * Revoke and Recovery branch on type and read only the single modelinfo. For move and rotate, undo
 * writes position or anagle, and redo writes preposition or preanagle. So position and anagle must
 * hold the values from before the change, and the pre fields the values after it.
 */
using System.Collections.Generic;
using UnityEngine;

public class YiGuiCheXiaoHuiFu : BaseCommand
{
    public EnumList.YiGuiCXHFType type;
    public  YiGuiUndoRedo modelinfo;
    public List<YiGuiUndoRedo> modelinfos = new List<YiGuiUndoRedo>();
    /// <summary>
    /// Without a type, the command is recorded as an add.
    /// </summary>
    public YiGuiCheXiaoHuiFu(YiGuiUndoRedo info, EnumList.YiGuiCXHFType yiGuiCXHFType = EnumList.YiGuiCXHFType.YiGuiRedoUndo_Add)
    {
        modelinfo = info;
        type = yiGuiCXHFType;
    }

    public YiGuiCheXiaoHuiFu(List<YiGuiUndoRedo> info, EnumList.YiGuiCXHFType yiGuiCXHFType = EnumList.YiGuiCXHFType.YiGuiRedoUndo_Add)
    {
        modelinfos = info;
        type = yiGuiCXHFType;
    }
    public void Forward()
    {
    }

    /// <summary>
    /// Each case puts the object back on screen except delete, which is recorded by hiding it.
    /// </summary>
    public void Recovery()
    {
        if(type == EnumList.YiGuiCXHFType.YiGuiUndoRedo_Destory)
        {
            // Redo of destroy puts the stored position and scale back before hiding, so a later
            // undo shows the model where it was.
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
            modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
            modelinfo.tran.gameObject.SetActive(false);
        }
        else if(type == EnumList.YiGuiCXHFType.YiGuiRedoUndo_Add)
        {
            modelinfo.gobj.SetActive(true);
        }
        else if(type == EnumList.YiGuiCXHFType.YiGuiRedoUndo_Move)
        {
            // For example, for a move from A to B, preposition holds B here and position holds A
            // for undo.
            modelinfo.tran.position = new Vector3(modelinfo.preposition.x, modelinfo.preposition.y, modelinfo.preposition.z);
            modelinfo.tran.gameObject.SetActive(true);
        }
        else if(type == EnumList.YiGuiCXHFType.YiGuiRedoUndo_Rotate)
        {
            modelinfo.tran.eulerAngles = new Vector3(modelinfo.preanagle.x, modelinfo.preanagle.y, modelinfo.preanagle.z);
            modelinfo.tran.gameObject.SetActive(true);
        }
    }

    public void Revoke()
    {
        // Undo of add hides the object, and undo of delete shows it again.
        if(type == EnumList.YiGuiCXHFType.YiGuiRedoUndo_Rotate)
        {
            modelinfo.tran.eulerAngles = new Vector3(modelinfo.anagle.x, modelinfo.anagle.y, modelinfo.anagle.z);
            modelinfo.tran.gameObject.SetActive(true);
        }
        else if(type == EnumList.YiGuiCXHFType.YiGuiRedoUndo_Move)
        {
            // Copying each component into a copy of the current position gives the same result as
            // assigning modelinfo.position directly.
            Vector3 vNextPoint = modelinfo.tran.position;
            vNextPoint.x = modelinfo.position.x;
            vNextPoint.y = modelinfo.position.y;
            vNextPoint.z = modelinfo.position.z;
            modelinfo.tran.position = vNextPoint;
            modelinfo.tran.gameObject.SetActive(true);
        }
        else if(type == EnumList.YiGuiCXHFType.YiGuiRedoUndo_Add)
        {
            // Add uses gobj while the other cases use tran, so both must be set for the matching
            // type.
            modelinfo.gobj.SetActive(false);
        }
        else if(type == EnumList.YiGuiCXHFType.YiGuiUndoRedo_Destory)
        {
            modelinfo.tran.position = new Vector3(modelinfo.position.x, modelinfo.position.y, modelinfo.position.z);
            modelinfo.tran.localScale = new Vector3(modelinfo.scale.x, modelinfo.scale.y, modelinfo.scale.z);
            modelinfo.tran.gameObject.SetActive(true);
        }
    }
}
