using AnalyticGeometry2D;

/// <summary>
/// Point factory hook: a region turns a computed point into its own point type.
/// </summary>
public interface INewPoint
{
    Point NewPoint(Point p);
}
