/// <summary>
/// Carries the size records of the selected structural part (X, Z, Y in millimetres) and its kind
/// into UIAttrParts.Init.
/// </summary>
public class UIAttrPartsData : UIData
{
    public MessageDef.OnAttr m_attr;
    public EnumList.AttrNameType m_type;
    public UIAttrPartsData(MessageDef.OnAttr attr, EnumList.AttrNameType type)
    {
        m_attr = attr;
        m_type = type;
    }
}
