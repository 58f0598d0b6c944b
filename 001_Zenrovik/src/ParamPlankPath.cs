using System.Collections.Generic;

/// <summary>
/// Outline of a shaped plank and the holes cut into it ("paramPlankPath" in the model JSON).
/// </summary>
public class ParamPlankPath
{
    public PathPath path;
    public List<PathPath> holes;
}
