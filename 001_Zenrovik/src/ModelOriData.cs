using UnityEngine;

/// <summary>
/// A model's size and pose as it came in: width, depth and height in millimetres, the turn about
/// Y in degrees, the height above the floor in millimetres, and the scale.
/// </summary>
public class ModelOriData
{
    public float width;
    public float depth;
    public float hight;
    public float degree;
    public float distence;
    public Vector3 scale;
}
