/*
 * Carries the arguments that open UIStyleMaterial. Each of the four constructors fills only its
 * own group of fields and leaves the rest at their defaults. UIStyleMaterial.Init copies
 * styleType, m_type, m_xianType, m_Intindex and sub_change from it.
 */
using static EnumList;
using UnityEngine;
using UnityEngine.UI;

public class UIStyleTypeData : UIData
{
    public UIStyleTypeData(int _index, PartType _attriTYpe, AttrType _styleType, RawImage _img = null, Text _nameLab = null, GameObject _obj = null, GameObject _cObj = null)
    {
        styleType = _styleType;
        img = _img;
        nameText = _nameLab;
        attriTYpe = _attriTYpe;
        index = _index;
        m_obj = _obj;
        c_obj = _cObj;
    }


    public UIStyleTypeData(OneSubModels sub, AttrType _styleType, RawImage _img = null, Text _nameLab = null, GameObject _obj = null, GameObject _cObj = null)
    {
        sub_change = sub;
        img = _img;
        nameText = _nameLab;
        m_obj = _obj;
        c_obj = _cObj;
        styleType = _styleType;
    }

    /// <summary>
    /// Sets only m_type and index; img and the targets stay null, so SetModelTexture applies no
    /// texture for this data.
    /// </summary>
    public UIStyleTypeData(CommIngType _type, int _index)
    {
        m_type = _type;
        index = _index;
    }

    /// <summary>
    /// Sets only the line mode and the category id that CommList loads outside line mode.
    /// </summary>
    public UIStyleTypeData(IsXian _xianType, int _Intindex)
    {
        m_xianType = _xianType;
        m_Intindex = _Intindex;
    }

    public int m_Intindex;
    /// <summary>
    /// 样式对应的分类
    /// </summary>
    public CommIngType m_type;
    /// <summary>
    /// 是否是点线选择 还是 其他材质
    /// </summary>
    public IsXian m_xianType;
    public AttrType styleType;
    public PartType attriTYpe;
    public RawImage img;
    public Text nameText;
    public int index;
    public GameObject m_obj;
    /// <summary>
    /// When set, SetModelTexture paints every MeshRenderer under this object; m_obj is used only
    /// when c_obj is null.
    /// </summary>
    public GameObject c_obj;
    public OneSubModels sub_change;
}
