/*
 * Plain data holders for touch and mouse gestures: drag position and delta, plus two-finger
 * rotation and pinch, each with a magnitude and both touch points.
 */
using UnityEngine;


#region 拖动信息
public class DragInfo
{
    public Vector2 pos;
    public Vector2 delta;
    public int fingerCount = 1;
    public bool havTarget;
    public bool isFlick;
    public bool isMouse;
    public int index;
    /// <summary>
    /// Every shorter constructor chains to the seven-argument one, defaulting index to 0 and
    /// isFlick and isMouse to false where not given; fingerCount's initializer of 1 is always
    /// replaced by fCount.
    /// </summary>
    public DragInfo(bool bl, Vector2 p, Vector2 dir, int fCount)
        : this(bl, p, dir, fCount, 0, false, false)
    { }

    public DragInfo(bool bl, Vector2 p, Vector2 dir, int fCount, bool iFlick)
        : this(bl, p, dir, fCount, 0, iFlick, false)
    { }
    public DragInfo(bool bl, Vector2 p, Vector2 dir, int fCount, int ind, bool im)
        : this(bl, p, dir, fCount, ind, false, im)
    { }

    public DragInfo(bool bo, Vector2 p, Vector2 dir, int fCount, int ind, bool iFlick, bool im)
    {
        havTarget = bo;
        pos = p;
        delta = dir;
        fingerCount = fCount;
        index = ind;
        isFlick = iFlick;
        isMouse = im;
    }
}
#endregion

#region 旋转信息
public class RotateInfo
{
    public float magnitude;
    public Vector2 pos1;
    public Vector2 pos2;
    public RotateInfo(float mag, Vector2 p1, Vector2 p2)
    {
        magnitude = mag;
        pos1 = p1;
        pos2 = p2;
    }
}
#endregion

#region 缩放信息
public class PinchInfo
{
    public float magnitude;
    public bool havTarget;
    public Vector2 pos1, pos2;
    public PinchInfo(bool bl, float mag, Vector2 p1, Vector2 p2)
    {
        havTarget = bl; magnitude = mag;
        pos1 = p1; pos2 = p2;
    }
}
#endregion
