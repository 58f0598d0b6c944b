/*
 * Builds one small scene as a tree of Node records and writes it either as ASCII FBX text or as
 * binary FBX bytes, so loader tests can read the same scene in both forms. Scene assembles the
 * tree, taking the version and whether object names and contents follow the binary layout. Ascii
 * walks the tree through WriteAscii, one tab deeper per level. Binary writes a fixed header and
 * then calls WriteBinary for each top-level node. WriteBinary reserves each record's header,
 * writes the values through WriteValue and WriteArray, recurses into the children, then seeks back
 * to fill in the header fields. The version given to Binary decides whether those fields are 32 or
 * 64 bits wide.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Zenrovik.Tests
{
    /// <summary>
    /// Writes the FBX test scene, in ASCII or binary: a cube "Box" at (1, 2, 3) with the material
    /// "Red" (in ASCII with the texture red.png), and under it a pentagon "Pent" at (-4, 0, 5).
    /// </summary>
    internal static class FbxTestFile
    {
        /// <summary>A record: name, values (int, long, double, string, or int[]/double[] arrays) and children.</summary>
        private class Node
        {
            public string Name;
            /// <summary>
            /// A single array value is written in ASCII as a counted block; CLR types also pick the
            /// binary type code, so 20L is written as a long and 1 as an int.
            /// </summary>
            public object[] Values;
            public List<Node> Children = new List<Node>();

            public Node(string name, params object[] values)
            {
                Name = name;
                Values = values;
            }

            /// <summary>
            /// Appends the children and returns the same node, so trees are built in one
            /// expression; calling it again, as Scene does for objects and connections, adds
            /// children after the existing ones.
            /// </summary>
            public Node With(params Node[] children)
            {
                Children.AddRange(children);
                return this;
            }
        }

        private static Node P(string name, string type, string subType, params object[] values)
        {
            // Property row: name, type, subtype, the fixed flag "A", then the values; for example
            // P("UpAxis", "int", "Integer", 1) holds "UpAxis", "int", "Integer", "A", 1.
            return new Node("P", new object[] { name, type, subType, "A" }.Concat(values).ToArray());
        }

        private static Node Mesh(long id, string name, bool binary, double[] vertices, int[] polygons, double[] normals)
        {
            // Normals are mapped by polygon vertex and read directly, so normals must hold three
            // doubles for every entry of polygons.
            return new Node("Geometry", id, ObjectName(name, "Geometry", binary), "Mesh").With(
                new Node("Vertices", vertices),
                new Node("PolygonVertexIndex", polygons),
                new Node("LayerElementNormal", 0).With(
                    new Node("MappingInformationType", "ByPolygonVertex"),
                    new Node("ReferenceInformationType", "Direct"),
                    new Node("Normals", normals)));
        }

        private static string ObjectName(string name, string type, bool binary)
        {
            // ("Box", "Model") gives "Model::Box" in ASCII; in binary the name comes first, then
            // two separator characters, then the type.
            return binary ? name + "\0\u0001" + type : type + "::" + name;
        }

        private static List<Node> Scene(int version, bool binary)
        {
            // Cube corners; each face a quad (the last index of a polygon is stored as ~index).
            var cube = new double[] { 0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 0, 0, 1, 1, 0, 1, 1, 1, 1, 0, 1, 1 };
            // Corner indices of the six quads, read from the cube array above.
            var faces = new[] { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 2, 3, 7, 6 }, new[] { 0, 4, 7, 3 }, new[] { 1, 2, 6, 5 } };
            var faceNormals = new[] { new double[] { 0, 0, -1 }, new double[] { 0, 0, 1 }, new double[] { 0, -1, 0 }, new double[] { 0, 1, 0 }, new double[] { -1, 0, 0 }, new double[] { 1, 0, 0 } };
            // Face {0, 3, 2, 1} becomes 0, 3, 2, -2, since ~1 is -2; six faces give 24 indices.
            var cubeIndices = faces.SelectMany(f => new[] { f[0], f[1], f[2], ~f[3] }).ToArray();
            // Each face normal is repeated for its four corners: 24 normals, 72 doubles, matching
            // the 24 indices.
            var cubeNormals = faceNormals.SelectMany(n => Enumerable.Repeat(n, 4).SelectMany(x => x)).ToArray();
            // Five points on the unit circle in the plane y = 0, 72 degrees apart with z negated:
            // i = 0 gives (1, 0, 0), i = 1 about (0.309, 0, -0.951).
            var pentagon = Enumerable.Range(0, 5).SelectMany(i => new[] { Math.Cos(i * 2 * Math.PI / 5), 0, -Math.Sin(i * 2 * Math.PI / 5) }).ToArray();
            // One upward normal for each of the five pentagon indices: 15 doubles.
            var pentagonNormals = Enumerable.Range(0, 5).SelectMany(i => new double[] { 0, 1, 0 }).ToArray();
            // Ids: geometries 10 and 11, models 20 and 21, material 30; they are passed as longs,
            // so binary writes them with the long type code.
            var objects = new Node("Objects").With(
                Mesh(10, "Box", binary, cube, cubeIndices, cubeNormals),
                Mesh(11, "Pent", binary, pentagon, new[] { 0, 1, 2, 3, ~4 }, pentagonNormals),
                new Node("Model", 20L, ObjectName("Box", "Model", binary), "Mesh").With(
                    new Node("Properties70").With(P("Lcl Translation", "Lcl Translation", "", 1.0, 2.0, 3.0))),
                new Node("Model", 21L, ObjectName("Pent", "Model", binary), "Mesh").With(
                    new Node("Properties70").With(P("Lcl Translation", "Lcl Translation", "", -4.0, 0.0, 5.0))),
                new Node("Material", 30L, ObjectName("Red", "Material", binary), "").With(
                    new Node("ShadingModel", "phong"),
                    new Node("Properties70").With(P("DiffuseColor", "Color", "", 1.0, 0.0, 0.0))));
            // Each "OO" row links a child id to a parent id: model 20 to root 0, model 21 under
            // model 20, each geometry to its model, and the material to model 20.
            var connections = new Node("Connections").With(
                new Node("C", "OO", 20L, 0L), new Node("C", "OO", 21L, 20L), new Node("C", "OO", 10L, 20L),
                new Node("C", "OO", 11L, 21L), new Node("C", "OO", 30L, 20L));
            // The texture and its "OP" link to the material's DiffuseColor property are added only
            // to the ASCII scene.
            if (!binary)
            {
                objects.With(new Node("Texture", 40L, ObjectName("RedTex", "Texture", false), "").With(new Node("RelativeFilename", "red.png")));
                connections.With(new Node("C", "OP", 40L, 30L, "DiffuseColor"));
            }
            var settings = new Node("Properties70").With(
                P("UpAxis", "int", "Integer", 1), P("UpAxisSign", "int", "Integer", 1),
                P("FrontAxis", "int", "Integer", 2), P("FrontAxisSign", "int", "Integer", 1),
                P("CoordAxis", "int", "Integer", 0), P("CoordAxisSign", "int", "Integer", 1),
                P("UnitScaleFactor", "double", "Number", 100.0));
            // Four top-level records in this order; FBXVersion repeats the version given, so in
            // binary it matches the file header.
            return new List<Node>
            {
                new Node("FBXHeaderExtension").With(new Node("FBXHeaderVersion", 1003), new Node("FBXVersion", version)),
                new Node("GlobalSettings").With(new Node("Version", 1000), settings),
                objects,
                connections
            };
        }

        public static string Ascii()
        {
            // The ASCII scene is always built with version 7400.
            var text = new StringBuilder("; FBX 7.4.0 project file\n");
            foreach (var node in Scene(7400, false))
            {
                WriteAscii(text, node, "");
            }
            return text.ToString();
        }

        private static void WriteAscii(StringBuilder text, Node node, string indent)
        {
            text.Append(indent).Append(node.Name).Append(": ");
            // A lone array value is written as "Name: *N {", a line "a: v1,v2,...", and a closing
            // brace; for example PolygonVertexIndex: *5 with a: 0,1,2,3,-5.
            if (node.Values.Length == 1 && node.Values[0] is Array array)
            {
                var items = array.Cast<object>().Select(Format);
                text.Append('*').Append(array.Length).Append(" {\n").Append(indent).Append("\ta: ").Append(string.Join(",", items)).Append('\n').Append(indent).Append('}');
            }
            else
            {
                // Other values are joined with ", ": strings in quotes, numbers bare.
                text.Append(string.Join(", ", node.Values.Select(Format)));
            }
            // Children are written one tab deeper, and the closing brace goes at the node's own
            // indent.
            if (node.Children.Count > 0)
            {
                text.Append(" {\n");
                node.Children.ForEach(child => WriteAscii(text, child, indent + "\t"));
                text.Append(indent).Append('}');
            }
            text.Append('\n');
        }

        private static string Format(object value)
        {
            // Invariant culture keeps '.' as the decimal point; 1.0 is written as "1", -4.0 as
            // "-4".
            return value is string s ? "\"" + s + "\"" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Binary FBX: 32-bit record offsets before version 7500, 64-bit from it; arrays deflated or plain.</summary>
        public static byte[] Binary(int version, bool deflate)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // Header: the magic text, two single bytes, then the version as a 32-bit little-endian
            // integer.
            writer.Write(Encoding.ASCII.GetBytes("Kaydara FBX Binary  \0"));
            writer.Write((byte)0x1A);
            writer.Write((byte)0);
            writer.Write((uint)version);
            // Versions 7500 and above use 64-bit record header fields.
            var wide = version >= 7500;
            foreach (var node in Scene(version, true))
            {
                WriteBinary(writer, node, wide, deflate);
            }
            // All-zero record that closes the top-level list: an empty header plus its name-length
            // byte, 12 + 1 or 24 + 1 bytes.
            writer.Write(new byte[wide ? 25 : 13]);
            return stream.ToArray();
        }

        private static void WriteBinary(BinaryWriter writer, Node node, bool wide, bool deflate)
        {
            // Room for the end offset, value count and value byte length, 4 or 8 bytes each,
            // filled in once they are known.
            var start = writer.BaseStream.Position;
            writer.Write(new byte[wide ? 24 : 12]);
            // The name length takes a single byte, so names stay under 256 ASCII characters.
            writer.Write((byte)node.Name.Length);
            writer.Write(Encoding.ASCII.GetBytes(node.Name));
            var valuesStart = writer.BaseStream.Position;
            foreach (var value in node.Values)
            {
                WriteValue(writer, value, deflate);
            }
            // Counts only the value bytes, before any children are written.
            var valuesLength = writer.BaseStream.Position - valuesStart;
            if (node.Children.Count > 0)
            {
                node.Children.ForEach(child => WriteBinary(writer, child, wide, deflate));
                // The closing null record follows the children only when there are children.
                writer.Write(new byte[wide ? 25 : 13]);
            }
            // end is an absolute offset from the start of the stream, file header included.
            var end = writer.BaseStream.Position;
            writer.BaseStream.Position = start;
            // Fields go back in the order end, count, length; the position is then restored to end
            // so the next sibling follows this record.
            foreach (var field in new[] { end, node.Values.Length, valuesLength })
            {
                if (wide)
                {
                    writer.Write((ulong)field);
                }
                else
                {
                    writer.Write((uint)field);
                }
            }
            writer.BaseStream.Position = end;
        }

        private static void WriteValue(BinaryWriter writer, object value, bool deflate)
        {
            // Only these six types are written; Scene passes no others.
            switch (value)
            {
                case int i:
                    writer.Write((byte)'I');
                    writer.Write(i);
                    break;
                case long l:
                    writer.Write((byte)'L');
                    writer.Write(l);
                    break;
                case double d:
                    writer.Write((byte)'D');
                    writer.Write(d);
                    break;
                case string s:
                    // Strings are UTF-8 with a 32-bit byte length and no terminator.
                    var bytes = Encoding.UTF8.GetBytes(s);
                    writer.Write((byte)'S');
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                    break;
                case int[] ints:
                    // Elements are turned into bytes in host byte order, four per int and eight
                    // per double, before the optional compression.
                    WriteArray(writer, 'i', ints.Length, ints.SelectMany(BitConverter.GetBytes).ToArray(), deflate);
                    break;
                case double[] doubles:
                    WriteArray(writer, 'd', doubles.Length, doubles.SelectMany(BitConverter.GetBytes).ToArray(), deflate);
                    break;
            }
        }

        private static void WriteArray(BinaryWriter writer, char type, int length, byte[] data, bool deflate)
        {
            if (deflate)
            {
                var packed = new MemoryStream();
                // The zlib stream is disposed before ToArray, so its buffered data and trailer are
                // written to packed.
                using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal))
                {
                    zlib.Write(data, 0, data.Length);
                }
                data = packed.ToArray();
            }
            // Array header: type character, element count, encoding flag (1 deflated, 0 plain),
            // then the stored byte length, which is the compressed size when deflated.
            writer.Write((byte)type);
            writer.Write(length);
            writer.Write(deflate ? 1 : 0);
            writer.Write(data.Length);
            writer.Write(data);
        }
    }
}
