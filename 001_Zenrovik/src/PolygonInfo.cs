/*
 * Selectable data holder: polygon vertices, a normal defaulting to zero, outPolygon and
 * holdPolygons outlines.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolygonInfo : SelecteUtil
{
    public List<Vector3> polygon;
    public Vector3 polyNormal = Vector3.zero;
    public List<Vector3> outPolygon = new List<Vector3>();
    public List<List<Vector3>> holdPolygons = new List<List<Vector3>>();
}
