using System;
using UnityEngine;

namespace AnalyticGeometry2D
{
    /// <summary>
    /// Point in the plan (x, y), where plan y is world z. Two points are equal when both
    /// coordinates agree to 0.1 mm, and the hash is taken from the same rounded values, so points
    /// serve as dictionary keys.
    /// </summary>
    public class Point
    {
        public float x;
        public float y;

        /// <summary>
        /// Coordinates are compared on a grid of this step (metres).
        /// </summary>
        private const double Step = 0.0001;

        public Point(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public Point(Vector2 v2)
        {
            x = v2.x;
            y = v2.y;
        }

        /// <summary>
        /// Copies the coordinates only.
        /// </summary>
        public Point(Point point)
        {
            x = point.x;
            y = point.y;
        }

        public float Distance(Point p)
        {
            return Distance(this, p);
        }

        public float Distance(float _x, float _y)
        {
            return Distance(this, new Point(_x, _y));
        }

        public static float Distance(Point p1, Point p2)
        {
            double dx = (double)p1.x - p2.x;
            double dy = (double)p1.y - p2.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private static long Grid(float v)
        {
            return (long)Math.Round(v / Step);
        }

        public override bool Equals(object obj)
        {
            Point p = obj as Point;
            if ((object)p == null)
            {
                return false;
            }
            return Grid(x) == Grid(p.x) && Grid(y) == Grid(p.y);
        }

        public override int GetHashCode()
        {
            return Grid(x).GetHashCode() * 397 ^ Grid(y).GetHashCode();
        }

        public static bool operator ==(Point p1, Point p2)
        {
            if ((object)p1 == null)
            {
                return (object)p2 == null;
            }
            return p1.Equals(p2);
        }

        public static bool operator !=(Point p1, Point p2)
        {
            return !(p1 == p2);
        }
    }
}
