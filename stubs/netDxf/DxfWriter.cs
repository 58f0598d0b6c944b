// Stands in for netDxf (the DXF writer behind DxfDocument.Save): plain stand-in, see README.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using netDxf.Entities;

namespace netDxf
{
    /// <summary>
    /// Writes entities as an ASCII DXF in the R12 (AC1009) layout: HEADER, TABLES, ENTITIES, EOF.
    /// Everything goes on layer "0".
    /// </summary>
    internal sealed class DxfWriter
    {
        private readonly StringBuilder sb = new StringBuilder();
        private double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue;
        private double maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;

        /// <summary>
        /// Unlike netDxf, whose writer saves only AutoCAD 2000 and later DXF with entity handles
        /// and CLASSES, BLOCKS and OBJECTS sections, this stub writes a bare R12 file with none of
        /// these, and its tables have only one entry each.
        /// </summary>
        internal static string Write(IEnumerable<EntityObject> entities)
        {
            var body = new DxfWriter();
            foreach (EntityObject entity in entities)
            {
                entity.Write(body);
            }
            if (body.minX > body.maxX)
            {
                body.minX = body.minY = body.minZ = body.maxX = body.maxY = body.maxZ = 0;
            }

            var w = new DxfWriter();
            w.Section("HEADER");
            w.Pair(9, "$ACADVER");
            w.Pair(1, "AC1009");
            w.Pair(9, "$EXTMIN");
            w.Point(10, body.minX, body.minY, body.minZ);
            w.Pair(9, "$EXTMAX");
            w.Point(10, body.maxX, body.maxY, body.maxZ);
            w.Pair(0, "ENDSEC");

            w.Section("TABLES");
            w.Table("LTYPE");
            w.Pair(0, "LTYPE");
            w.Pair(2, "CONTINUOUS");
            w.Pair(70, "0");
            w.Pair(3, "Solid line");
            w.Pair(72, "65");
            w.Pair(73, "0");
            w.Pair(40, 0.0);
            w.Pair(0, "ENDTAB");
            w.Table("LAYER");
            w.Pair(0, "LAYER");
            w.Pair(2, "0");
            w.Pair(70, "0");
            w.Pair(62, "7");
            w.Pair(6, "CONTINUOUS");
            w.Pair(0, "ENDTAB");
            w.Table("STYLE");
            w.Pair(0, "STYLE");
            w.Pair(2, "STANDARD");
            w.Pair(70, "0");
            w.Pair(40, 0.0);
            w.Pair(41, 1.0);
            w.Pair(50, 0.0);
            w.Pair(71, "0");
            w.Pair(42, 0.2);
            w.Pair(3, "txt");
            w.Pair(4, "");
            w.Pair(0, "ENDTAB");
            w.Pair(0, "ENDSEC");

            w.Section("ENTITIES");
            w.sb.Append(body.sb);
            w.Pair(0, "ENDSEC");
            w.Pair(0, "EOF");
            return w.sb.ToString();
        }

        internal void Line(AciColor color, Vector3d start, Vector3d end)
        {
            Start("LINE", color);
            Point(10, start.X, start.Y, start.Z);
            Point(11, end.X, end.Y, end.Z);
        }

        internal void Line(AciColor color, Vector2 start, Vector2 end)
        {
            Line(color, new Vector3d(start.X, start.Y, 0), new Vector3d(end.X, end.Y, 0));
        }

        /// <summary>
        /// A single-line text; when centred, the position is the middle of its baseline.
        /// </summary>
        internal void Text(AciColor color, Vector2 position, double height, string value, double rotation, bool centred)
        {
            Start("TEXT", color);
            Point(10, position.X, position.Y, 0);
            Pair(40, height);
            Pair(1, Escape(value));
            if (rotation != 0)
            {
                Pair(50, rotation);
            }
            Pair(7, "STANDARD");
            if (centred)
            {
                Pair(72, "1");
                Point(11, position.X, position.Y, 0);
            }
        }

        internal void Face(AciColor color, Vector2[] corners)
        {
            Start("3DFACE", color);
            for (int i = 0; i < 4; i++)
            {
                Point(10 + i, corners[i].X, corners[i].Y, 0);
            }
        }

        /// <summary>
        /// A flat polyline, written in the R12 form: POLYLINE, one VERTEX per corner, SEQEND.
        /// </summary>
        internal void Polyline(AciColor color, List<LwPolylineVertex> vertexes, bool closed)
        {
            // netDxf writes an LwPolyline as a single LWPOLYLINE entity with its vertexes inline;
            // this stub writes the older POLYLINE, VERTEX and SEQEND chain instead.
            Start("POLYLINE", color);
            Pair(66, "1");
            Pair(10, 0.0);
            Pair(20, 0.0);
            Pair(30, 0.0);
            Pair(70, closed ? "1" : "0");
            foreach (LwPolylineVertex vertex in vertexes)
            {
                Start("VERTEX", color);
                Point(10, vertex.Position.X, vertex.Position.Y, 0);
            }
            Start("SEQEND", color);
        }

        private void Start(string type, AciColor color)
        {
            Pair(0, type);
            // Every entity gets the fixed layer 0 here, where netDxf writes the name of the
            // entity's own Layer.
            Pair(8, "0");
            if (color.Index != 256)
            {
                Pair(62, color.Index.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void Section(string name)
        {
            Pair(0, "SECTION");
            Pair(2, name);
        }

        private void Table(string name)
        {
            Pair(0, "TABLE");
            Pair(2, name);
            Pair(70, "1");
        }

        private void Point(int code, double x, double y, double z)
        {
            Pair(code, x);
            Pair(code + 10, y);
            Pair(code + 20, z);
            Grow(x, y, z);
        }

        private void Grow(double x, double y, double z)
        {
            minX = System.Math.Min(minX, x);
            minY = System.Math.Min(minY, y);
            minZ = System.Math.Min(minZ, z);
            maxX = System.Math.Max(maxX, x);
            maxY = System.Math.Max(maxY, y);
            maxZ = System.Math.Max(maxZ, z);
        }

        private void Pair(int code, double value)
        {
            Pair(code, value.ToString("0.0###############", CultureInfo.InvariantCulture));
        }

        private void Pair(int code, string value)
        {
            sb.Append(code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append("\r\n");
            sb.Append(value).Append("\r\n");
        }

        /// <summary>
        /// Characters above 127 become \U+XXXX, which CAD programs show as the character itself.
        /// </summary>
        private static string Escape(string value)
        {
            var result = new StringBuilder();
            foreach (char c in value ?? string.Empty)
            {
                if (c > 127)
                {
                    result.Append("\\U+").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
