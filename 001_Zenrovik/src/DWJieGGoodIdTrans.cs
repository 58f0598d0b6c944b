using UnityEngine;

/// <summary>
/// What an undo step needs to find its door, window or structural part again: the goods id and
/// the object's transform, kept by guid.
/// </summary>
public class DWJieGGoodIdTrans
{
    public string goodId;
    public Transform goodTran;
}
