/// <summary>
/// Which surface a construction-drawing entry shows.
/// </summary>
public enum CADDataType
{
    Floor,
    Roof,
    Wall,
}
