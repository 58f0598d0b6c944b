/// <summary>
/// Kind of cabinet attribute being edited or picked from the material list.
/// </summary>
public enum AttrType
{
    handle,
    material,
    doorModel,
    floorTileMaterial,
    frontWater,
    backWater,
    dingxian,
    jiaoxian,
}
