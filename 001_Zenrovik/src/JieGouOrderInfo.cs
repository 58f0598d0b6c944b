/// <summary>
/// Saved record of one structural part: transform, floor, goods id and part type.
/// </summary>
public class JieGouOrderInfo
{
    public SingleModelInfo basicInfo;
    public string floorLayer;
    public string goodID;
    public string jiegouType;
}
