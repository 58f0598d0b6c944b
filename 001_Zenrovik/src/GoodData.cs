using LitJson;
using UnityEngine;

/// <summary>
/// One placed goods or structural part as saved in a plan or taken as an undo snapshot: which
/// goods it is, where it stands and how it is turned and scaled.
/// </summary>
public class GoodData
{
    public string name;
    /// <summary>
    /// Saved guid of the placed model; DownAssetController groups the placements by it.
    /// </summary>
    public string goodID;
    /// <summary>
    /// Goods type id, or the part type of a structural part.
    /// </summary>
    public string goodType;
    public string floorLayer;
    public string groupid;
    public int goodCount;
    public Vector3 position;
    public Vector3 angle;
    public Vector3 scale;
    /// <summary>
    /// The saved entry the record was read from.
    /// </summary>
    public JsonData jsonData;
}
