/// <summary>
/// Ids of the advanced cabinet parameters (key of MessageDef.ParaAttr.attrDic).
/// </summary>
public enum AdvParameters
{
    width,
    depth,
    hight,
    angle,
    offground,
}
