using UnityEngine;

/// <summary>
/// Where a model being placed was put down: the model, the object the placing ray hit, and the
/// hit point and normal. DowningMoveCtr fills it on the placing click.
/// </summary>
public class HitInfo
{
    public GameObject model;
    public GameObject hitObj;
    public Vector3 hitPosition;
    public Vector3 hitNormal;
}
