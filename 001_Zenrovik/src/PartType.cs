/// <summary>
/// Kind of cabinet part an attribute belongs to.
/// </summary>
public enum PartType
{
    none,
    handle,
}
