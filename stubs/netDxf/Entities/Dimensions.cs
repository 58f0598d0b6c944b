// Stands in for netDxf (netDxf.Entities dimensions): plain stand-in, see README.
using System;
using System.Globalization;

namespace netDxf.Entities
{
    /// <summary>
    /// Base of the dimensions. A dimension is written exploded, as lines and a text on its own
    /// colour, sized like netDxf's standard dimension style.
    /// </summary>
    public abstract class Dimension : EntityObject
    {
        internal const double TextHeight = 0.18;
        internal const double ArrowSize = 0.18;
        internal const double ExtensionOffset = 0.0625;
        internal const double ExtensionBeyond = 0.18;
        internal const double Gap = 0.09;

        internal Dimension()
        {
        }

        internal static Vector2 Flat(Vector3d point)
        {
            return new Vector2(point.X, point.Y);
        }

        /// <summary>
        /// a + k * b.
        /// </summary>
        internal static Vector2 Plus(Vector2 a, Vector2 b, double k)
        {
            return new Vector2(a.X + k * b.X, a.Y + k * b.Y);
        }

        internal static double Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        internal static Vector2 Direction(double degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector2(Math.Cos(r), Math.Sin(r));
        }

        internal static string Measure(double value)
        {
            return value.ToString("0.####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Measures p1-p2 along the direction at the given angle; the dimension line runs parallel
        /// to it, moved by offset to its left.
        /// </summary>
        internal void WriteAlong(DxfWriter writer, Vector2 p1, Vector2 p2, double angle, double offset)
        {
            Vector2 d = Direction(angle);
            var n = new Vector2(-d.Y, d.X);
            Vector2 centre = Plus(new Vector2((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2), n, offset);
            Vector2 a = Plus(centre, d, Dot(Plus(p1, centre, -1), d));
            Vector2 b = Plus(centre, d, Dot(Plus(p2, centre, -1), d));
            double length = Math.Abs(Dot(Plus(p2, p1, -1), d));
            WriteExtension(writer, p1, a);
            WriteExtension(writer, p2, b);
            writer.Line(Color, a, b);
            if (length > 0)
            {
                var u = new Vector2((b.X - a.X) / length, (b.Y - a.Y) / length);
                WriteArrow(writer, a, u);
                WriteArrow(writer, b, new Vector2(-u.X, -u.Y));
            }
            WriteLabel(writer, centre, angle, Measure(length));
        }

        /// <summary>
        /// An open arrow whose tip is at tip and whose body lies along inward.
        /// </summary>
        internal void WriteArrow(DxfWriter writer, Vector2 tip, Vector2 inward)
        {
            Vector2 back = Plus(tip, inward, ArrowSize);
            var side = new Vector2(-inward.Y * ArrowSize / 6, inward.X * ArrowSize / 6);
            writer.Line(Color, tip, Plus(back, side, 1));
            writer.Line(Color, tip, Plus(back, side, -1));
        }

        /// <summary>
        /// A text centred just above point, along the angle but never upside down.
        /// </summary>
        internal void WriteLabel(DxfWriter writer, Vector2 point, double angle, string text)
        {
            double t = ((angle % 360) + 360) % 360;
            if (t > 270)
            {
                t -= 360;
            }
            else if (t > 90)
            {
                t -= 180;
            }
            Vector2 up = Direction(t + 90);
            writer.Text(Color, Plus(point, up, Gap), TextHeight, text, t, true);
        }

        private void WriteExtension(DxfWriter writer, Vector2 from, Vector2 to)
        {
            double length = Math.Sqrt(Dot(Plus(to, from, -1), Plus(to, from, -1)));
            if (length < 1e-12)
            {
                return;
            }
            var u = new Vector2((to.X - from.X) / length, (to.Y - from.Y) / length);
            writer.Line(Color, Plus(from, u, ExtensionOffset), Plus(to, u, ExtensionBeyond));
        }
    }

    /// <summary>
    /// The distance between two points measured along a given angle in degrees.
    /// </summary>
    public class LinearDimension : Dimension
    {
        private readonly Vector2 first;
        private readonly Vector2 second;
        private readonly double offset;
        private readonly double rotation;

        public LinearDimension(Vector2 firstPoint, Vector2 secondPoint, double offset, double rotation)
        {
            first = firstPoint;
            second = secondPoint;
            this.offset = offset;
            this.rotation = rotation;
        }

        public LinearDimension(Line referenceLine, double offset, double rotation)
            : this(Flat(referenceLine.StartPoint), Flat(referenceLine.EndPoint), offset, rotation)
        {
        }

        internal override void Write(DxfWriter writer)
        {
            WriteAlong(writer, first, second, rotation, offset);
        }
    }

    /// <summary>
    /// The true length of a line, with the dimension line parallel to it.
    /// </summary>
    public class AlignedDimension : Dimension
    {
        private readonly Vector2 first;
        private readonly Vector2 second;
        private readonly double offset;

        public AlignedDimension(Line referenceLine, double offset)
        {
            first = Flat(referenceLine.StartPoint);
            second = Flat(referenceLine.EndPoint);
            this.offset = offset;
        }

        internal override void Write(DxfWriter writer)
        {
            double angle = Math.Atan2(second.Y - first.Y, second.X - first.X) * 180 / Math.PI;
            WriteAlong(writer, first, second, angle, offset);
        }
    }

    /// <summary>
    /// The angle between two lines, drawn as an arc of radius offset around their crossing.
    /// </summary>
    public class Angular2LineDimension : Dimension
    {
        private readonly Vector2 centre;
        private readonly double startAngle;
        private readonly double sweep;
        private readonly double radius;

        public Angular2LineDimension(Line firstLine, Line secondLine, double offset)
        {
            Vector2 a = Flat(firstLine.StartPoint), b = Flat(firstLine.EndPoint);
            Vector2 c = Flat(secondLine.StartPoint), d = Flat(secondLine.EndPoint);
            Vector2 u = Plus(b, a, -1), v = Plus(d, c, -1);
            double cross = u.X * v.Y - u.Y * v.X;
            if (Math.Abs(cross) < 1e-12)
            {
                throw new ArgumentException("The two lines are parallel.");
            }
            Vector2 ac = Plus(c, a, -1);
            centre = Plus(a, u, (ac.X * v.Y - ac.Y * v.X) / cross);
            double first = RayAngle(centre, a, b);
            double s = RayAngle(centre, c, d) - first;
            s = (s % 360 + 360) % 360;
            startAngle = s > 180 ? first + s : first;
            sweep = s > 180 ? 360 - s : s;
            radius = Math.Abs(offset);
        }

        internal override void Write(DxfWriter writer)
        {
            int segments = Math.Max(2, (int)Math.Ceiling(sweep / 5));
            Vector2 previous = Plus(centre, Direction(startAngle), radius);
            for (int i = 1; i <= segments; i++)
            {
                Vector2 next = Plus(centre, Direction(startAngle + sweep * i / segments), radius);
                writer.Line(Color, previous, next);
                previous = next;
            }
            double middle = startAngle + sweep / 2;
            WriteLabel(writer, Plus(centre, Direction(middle), radius), middle - 90, Measure(sweep) + "%%d");
        }

        /// <summary>
        /// Direction in degrees from the crossing to the farther end of a line.
        /// </summary>
        private static double RayAngle(Vector2 centre, Vector2 start, Vector2 end)
        {
            Vector2 s = Plus(start, centre, -1), e = Plus(end, centre, -1);
            Vector2 far = Dot(s, s) > Dot(e, e) ? s : e;
            return Math.Atan2(far.Y, far.X) * 180 / Math.PI;
        }
    }

    /// <summary>
    /// The diameter of a circle given by its centre and a point on it.
    /// </summary>
    public class DiametricDimension : Dimension
    {
        private readonly Vector2 centre;
        private readonly Vector2 reference;

        public DiametricDimension(Vector2 centerPoint, Vector2 referencePoint)
        {
            centre = centerPoint;
            reference = referencePoint;
        }

        internal override void Write(DxfWriter writer)
        {
            Vector2 r = Plus(reference, centre, -1);
            double radius = Math.Sqrt(Dot(r, r));
            Vector2 opposite = Plus(centre, r, -1);
            writer.Line(Color, opposite, reference);
            if (radius > 0)
            {
                var u = new Vector2(r.X / radius, r.Y / radius);
                WriteArrow(writer, reference, new Vector2(-u.X, -u.Y));
                WriteArrow(writer, opposite, u);
            }
            WriteLabel(writer, centre, Math.Atan2(r.Y, r.X) * 180 / Math.PI, "%%c" + Measure(2 * radius));
        }
    }

    /// <summary>
    /// Which coordinate an ordinate dimension shows.
    /// </summary>
    public enum OrdinateDimensionAxis
    {
        X = 0,
        Y = 1
    }

    /// <summary>
    /// The X or Y distance of a feature point from an origin, shown at the end of a leader of the
    /// given length (towards +Y for X, towards +X for Y).
    /// </summary>
    public class OrdinateDimension : Dimension
    {
        private readonly Vector2 origin;
        private readonly Vector2 feature;
        private readonly double length;
        private readonly OrdinateDimensionAxis axis;

        public OrdinateDimension(Vector2 origin, Vector2 featurePoint, double length, OrdinateDimensionAxis axis)
        {
            this.origin = origin;
            feature = featurePoint;
            this.length = length;
            this.axis = axis;
        }

        internal override void Write(DxfWriter writer)
        {
            bool alongX = axis == OrdinateDimensionAxis.X;
            double value = alongX ? Math.Abs(feature.X - origin.X) : Math.Abs(feature.Y - origin.Y);
            Vector2 d = alongX ? new Vector2(0, 1) : new Vector2(1, 0);
            Vector2 end = Plus(feature, d, length);
            writer.Line(Color, Plus(feature, d, ExtensionOffset), end);
            // The text follows the leader, its middle on the leader's line.
            Vector2 at = Plus(Plus(end, d, Gap), new Vector2(d.Y, -d.X), TextHeight / 2);
            writer.Text(Color, at, TextHeight, Measure(value), alongX ? 90 : 0, false);
        }
    }
}
