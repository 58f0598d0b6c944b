// Stands in for netDxf (the DXF reader behind DxfDocument.Load): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using netDxf.Entities;

namespace netDxf
{
    /// <summary>
    /// Reads an ASCII DXF of any version and keeps the model-space LINE and LWPOLYLINE (or 2-D
    /// POLYLINE) entities of its ENTITIES section; every other section and entity is skipped.
    /// </summary>
    internal static class DxfReader
    {
        internal static DxfDocument Read(Stream stream)
        {
            try
            {
                List<KeyValuePair<int, string>> pairs = ReadPairs(stream);
                var document = new DxfDocument();
                string section = null;
                LwPolyline polyline = null;
                int i = 0;
                while (i < pairs.Count)
                {
                    // A record runs from one group code 0 to the next.
                    int end = i + 1;
                    while (end < pairs.Count && pairs[end].Key != 0)
                    {
                        end++;
                    }
                    string type = pairs[i].Key == 0 ? pairs[i].Value : null;
                    List<KeyValuePair<int, string>> record = pairs.GetRange(i + 1, end - i - 1);
                    if (type == "SECTION")
                    {
                        section = record.Count > 0 && record[0].Key == 2 ? record[0].Value : null;
                    }
                    else if (type == "ENDSEC")
                    {
                        section = null;
                    }
                    else if (section == "ENTITIES")
                    {
                        polyline = ReadEntity(document, type, record, polyline);
                    }
                    i = end;
                }
                return document;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static List<KeyValuePair<int, string>> ReadPairs(Stream stream)
        {
            var pairs = new List<KeyValuePair<int, string>>();
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                string codeLine;
                while ((codeLine = reader.ReadLine()) != null)
                {
                    string value = reader.ReadLine();
                    if (value == null && codeLine.Trim().Length == 0)
                    {
                        break;
                    }
                    if (value == null)
                    {
                        throw new FormatException("A group code has no value.");
                    }
                    int code = int.Parse(codeLine.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                    value = value.Trim();
                    if (code == 0 && value == "EOF")
                    {
                        break;
                    }
                    pairs.Add(new KeyValuePair<int, string>(code, value));
                }
            }
            return pairs;
        }

        /// <summary>
        /// Adds the entity of one record to the document. An old-style 2-D POLYLINE, whose corners
        /// follow as VERTEX records up to SEQEND, is read as a lightweight polyline; the one being
        /// filled is passed along and returned.
        /// </summary>
        private static LwPolyline ReadEntity(DxfDocument document, string type, List<KeyValuePair<int, string>> record, LwPolyline polyline)
        {
            bool paper = Number(record, 67) == 1;
            int flags = (int)Number(record, 70);
            switch (type)
            {
                case "LINE":
                    if (!paper)
                    {
                        document.AddEntity(new Line(
                            new Vector3d(Number(record, 10), Number(record, 20), Number(record, 30)),
                            new Vector3d(Number(record, 11), Number(record, 21), Number(record, 31))));
                    }
                    return null;
                case "LWPOLYLINE":
                    var vertexes = new List<LwPolylineVertex>();
                    foreach (KeyValuePair<int, string> pair in record)
                    {
                        if (pair.Key == 10)
                        {
                            vertexes.Add(new LwPolylineVertex(new Vector2(Number(pair.Value), 0)));
                        }
                        else if (pair.Key == 20 && vertexes.Count > 0)
                        {
                            LwPolylineVertex last = vertexes[vertexes.Count - 1];
                            last.Position = new Vector2(last.Position.X, Number(pair.Value));
                        }
                    }
                    if (!paper)
                    {
                        document.AddEntity(new LwPolyline(vertexes, (flags & 1) != 0));
                    }
                    return null;
                case "POLYLINE":
                    // Flags 8, 16 and 64 mark 3-D polylines and meshes, which are not read.
                    return paper || (flags & 88) != 0 ? null : new LwPolyline(new List<LwPolylineVertex>(), (flags & 1) != 0);
                case "VERTEX":
                    polyline?.Vertexes.Add(new LwPolylineVertex(new Vector2(Number(record, 10), Number(record, 20))));
                    return polyline;
                case "SEQEND":
                    if (polyline != null)
                    {
                        document.AddEntity(polyline);
                    }
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The value of the first group with the code, or 0 when there is none.
        /// </summary>
        private static double Number(List<KeyValuePair<int, string>> record, int code)
        {
            foreach (KeyValuePair<int, string> pair in record)
            {
                if (pair.Key == code)
                {
                    return Number(pair.Value);
                }
            }
            return 0;
        }

        private static double Number(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
