using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Rounds lengths to the millimetre grid and pulls drawing spots onto a given spot or onto the
    /// axis lines through one, when they come within a few pixels on screen.
    /// </summary>
    public static class Snapper
    {
        /// <summary>
        /// Lengths are kept in whole millimetres, the unit the input bar shows.
        /// </summary>
        const float kGrid = 0.001f;
        /// <summary>
        /// Screen distance in pixels within which a spot is pulled.
        /// </summary>
        const float kSnapPixels = 10.0f;

        public static float Snap(float value)
        {
            return Mathf.Round(value / kGrid) * kGrid;
        }

        public static Vector3 Snap(Vector3 value, bool snap)
        {
            if (!snap)
                return value;
            return new Vector3(Snap(value.x), Snap(value.y), Snap(value.z));
        }

        /// <summary>
        /// Moves the spot onto target when they are close on screen; the spot then counts as on the
        /// starting vertex.
        /// </summary>
        public static bool SnapSpotToSpecificSpot(ref SSpot spot, SSpot target)
        {
            if (MathUtil.DistanceOnScreen(spot.pos, target.pos, EditPolyEx.Context.LocalToWorldMatrix) >= kSnapPixels)
                return false;

            spot.pos = target.pos;
            spot.uv = target.uv;
            spot.snapStatus = ESnapStatus.StartingVertex;
            return true;
        }

        /// <summary>
        /// Pulls the spot onto the X or Z line through from, whichever is nearer on screen and
        /// still on the spot's plane.
        /// </summary>
        public static void SnapSpotToXZAxis(ref SSpot spot, SSpot from)
        {
            Vector3 onX;
            Vector3 onZ;
            float dx = AxisDistance(spot, from, Vector3.right, out onX);
            float dz = AxisDistance(spot, from, Vector3.forward, out onZ);
            if (dx < kSnapPixels && dx <= dz)
            {
                spot.pos = onX;
                spot.XAxis = spot.principalAxis = true;
            }
            else if (dz < kSnapPixels)
            {
                spot.pos = onZ;
                spot.ZAxis = spot.principalAxis = true;
            }
        }

        public static void SnapSpotToYAxis(ref SSpot spot, SSpot from)
        {
            Vector3 onY;
            if (AxisDistance(spot, from, Vector3.up, out onY) < kSnapPixels)
            {
                spot.pos = onY;
                spot.YAxis = spot.principalAxis = true;
            }
        }

        /// <summary>
        /// The cursor projected onto the line through spot along one axis of the cursor's plane
        /// (Vector2.right is the plane's u axis, Vector2.up its v axis). Without a plane the
        /// cursor is returned unchanged.
        /// </summary>
        public static Vector3 FindProjectedToSpecificAxis(ref SSpot cursor, ref SSpot spot, Vector2 axis)
        {
            if (cursor.plane == null)
                return cursor.pos;

            Vector3 dir = (cursor.plane.uAxis * axis.x + cursor.plane.vAxis * axis.y).normalized;
            return spot.pos + dir * Vector3.Dot(cursor.pos - spot.pos, dir);
        }

        /// <summary>
        /// Screen distance from the spot to its projection on the axis line through from; a
        /// projection off the spot's plane counts as out of reach.
        /// </summary>
        static float AxisDistance(SSpot spot, SSpot from, Vector3 axis, out Vector3 projected)
        {
            projected = from.pos + axis * Vector3.Dot(spot.pos - from.pos, axis);
            if (spot.plane != null && Mathf.Abs(spot.plane.GetDistanceToPoint(projected)) > 0.001f)
                return float.MaxValue;
            return MathUtil.DistanceOnScreen(projected, spot.pos, EditPolyEx.Context.LocalToWorldMatrix);
        }
    }
}
