namespace Poly2Tri
{
    /// <summary>
    /// Polygon point order.
    /// </summary>
	public enum Orientation
    {
        /// <summary>
        /// CW is the zero value, so an unassigned Orientation reads as clockwise.
        /// </summary>
        CW,
        CCW,
        Collinear
    }

    /// <summary>
    /// DTSweep is the only member, so it is also the default value.
    /// </summary>
    public enum TriangulationAlgorithm
    {
        /// <summary>
        /// Implementation of the algorithm descriped by Domiter and Zalik
        /// </summary>
        DTSweep
    }

    /// <summary>
    /// Triangulation constrains and properties.
    /// </summary>
    public enum TriangulationMode
    {
        /// <summary>
        /// Unconstrained only creates convex triangles, no edge insertion.
        /// </summary>
        Unconstrained,
        /// <summary>
        /// Constrained mode requires that you insert edges, but still creates only
        /// convex triangles.
        /// </summary>
        Constrained,
        /// <summary>
        /// Polygon constrains requires you to insert edges, but will also produce
        /// concave triangles if the input requires that.
        /// </summary>
        Polygon
    }
}
