/*
 * Pairs a list of 2D points with a center point, both taken from the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
public class HouseLightsPos
{
    public List<Vector2> pos = new List<Vector2>();
    public Vector2 center = Vector2.zero;

    public HouseLightsPos(List<Vector2> v2s, Vector2 cent)
    {
        this.pos = v2s;
        this.center = cent;
    }
}
