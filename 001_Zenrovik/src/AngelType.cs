/// <summary>
/// Handle rotation in steps of 90 degrees.
/// </summary>
public enum AngelType
{
    angel_0,
    angel_90,
    angel_180,
    angel_270,
}
