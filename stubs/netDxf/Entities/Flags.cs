// Stands in for netDxf (the flag enums that 002_netDxfEntities extends): plain stand-in, see README.
using System;

namespace netDxf.Entities
{
    [Flags]
    public enum HatchBoundaryPathTypeFlags
    {
        Default = 0, External = 1, Polyline = 2, Derived = 4, Textbox = 8, Outermost = 16
    }

    [Flags]
    public enum MLineFlags
    {
        Has = 1, Closed = 2, NoStartCaps = 4, NoEndCaps = 8
    }

    [Flags]
    public enum VertexTypeFlags
    {
        PolylineVertex = 0, CurveFittingExtraVertex = 1, CurveFitTangent = 2, NotUsed = 4,
        SplineVertexFromSplineFitting = 8, SplineFrameControlPoint = 16, Polyline3dVertex = 32,
        Polygon3dMesh = 64, PolyfaceMeshVertex = 128
    }

    [Flags]
    public enum DimensionTypeFlags
    {
        Linear = 0, Aligned = 1, Angular = 2, Diameter = 3, Radius = 4, Angular3Point = 5, Ordinate = 6,
        BlockReference = 32, OrdinateType = 64, UserTextPosition = 128
    }

    [Flags]
    public enum PolylinetypeFlags
    {
        OpenPolyline = 0, ClosedPolylineOrClosedPolygonMeshInM = 1, CurveFit = 2, SplineFit = 4,
        Polyline3D = 8, PolygonMesh = 16, ClosedPolygonMeshInN = 32, PolyfaceMesh = 64,
        ContinuousLinetypePattern = 128
    }

    [Flags]
    public enum SplinetypeFlags
    {
        None = 0, Closed = 1, Periodic = 2, Rational = 4, Planar = 8, Linear = 16, FitChord = 32,
        FitSqrtChord = 64, FitUniform = 128, FitCustom = 256, Unknown2 = 512, FitPointCreationMethod = 1024,
        ClosedPeriodicSpline = 2048
    }
}
