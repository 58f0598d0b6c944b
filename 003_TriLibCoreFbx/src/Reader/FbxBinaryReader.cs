/*
 * Turns the bytes of a binary FBX file into a tree of FBXNode objects. The constructor reads the
 * version once and picks the offset width that every later header read uses. ReadDocument then
 * reads the top-level records with ReadNode, which recurses into nested records and calls
 * ReadProperty and ReadArray for each value. All reads go through one BinaryReader over an
 * in-memory stream, so the stream position is the shared state and the reads must follow file
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace TriLibCore.Fbx.Reader
{
    /// <summary>
    /// Reads a binary FBX file (7.x) into the node tree: records of end offset, property count
    /// and property bytes (32-bit before version 7500, 64-bit from it), a name, the properties
    /// and the nested records, ended by a record of zeros. Arrays may be deflated (zlib).
    /// </summary>
    public class FbxBinaryReader
    {
        /// <summary>
        /// The signature is compared as ASCII over its full length, including the trailing null
        /// character.
        /// </summary>
        private const string Magic = "Kaydara FBX Binary  \0";

        private readonly BinaryReader _reader;
        private readonly bool _wideOffsets;

        public FbxBinaryReader(byte[] data)
        {
            _reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            // The signature is 21 characters long, so the version is read at offset 23, two bytes
            // past it; the constructor does not check the signature, which is left to IsBinary.
            _reader.BaseStream.Position = Magic.Length + 2;
            var version = _reader.ReadUInt32();
            _wideOffsets = version >= 7500;
        }

        /// <summary>Does the data start with the binary FBX signature?</summary>
        public static bool IsBinary(byte[] data)
        {
            // Requires six bytes beyond the signature, enough for the two skipped bytes and the
            // four-byte version the constructor reads.
            return data.Length >= Magic.Length + 6 && Encoding.ASCII.GetString(data, 0, Magic.Length) == Magic;
        }

        /// <summary>Reads every top-level record into a root node.</summary>
        public FBXNode ReadDocument()
        {
            var nodes = new List<FBXNode>();
            // A record header is three offsets plus a one-byte name length: 3 × 8 + 1 = 25 bytes
            // in wide mode, 3 × 4 + 1 = 13 otherwise.
            var recordHeader = _wideOffsets ? 25 : 13;
            // Stops when too few bytes remain for a header or when the zero record is reached; the
            // root node has an empty name and no data, and its lookup is never null.
            while (_reader.BaseStream.Length - _reader.BaseStream.Position >= recordHeader)
            {
                var node = ReadNode();
                if (node == null)
                {
                    break;
                }
                nodes.Add(node);
            }
            return new FBXNode { Name = "", Data = new object[0], Nodes = nodes.ToLookup(n => n.Name) };
        }

        private long ReadOffset()
        {
            return _wideOffsets ? (long)_reader.ReadUInt64() : _reader.ReadUInt32();
        }

        /// <summary>Reads one record; null for the record of zeros that ends a list.</summary>
        private FBXNode ReadNode()
        {
            var endOffset = ReadOffset();
            var propertyCount = ReadOffset();
            // The third field, the byte size of the property list, is read only to move past it.
            ReadOffset();
            var nameLength = _reader.ReadByte();
            // The zero check comes after the whole header has been read, so the stream is left
            // past the end-marker record.
            if (endOffset == 0)
            {
                return null;
            }
            if (endOffset > _reader.BaseStream.Length)
            {
                throw new InvalidDataException("FBX record ends past the end of the file.");
            }
            // A node name is ASCII with its length in one byte, so it holds at most 255
            // characters.
            var node = new FBXNode { Name = Encoding.ASCII.GetString(_reader.ReadBytes(nameLength)) };
            var data = new object[propertyCount];
            for (var i = 0; i < propertyCount; i++)
            {
                data[i] = ReadProperty();
            }
            node.Data = data;
            List<FBXNode> children = null;
            // Children are read until the stream reaches this record's end offset or a zero
            // record.
            while (_reader.BaseStream.Position < endOffset)
            {
                var child = ReadNode();
                if (child == null)
                {
                    break;
                }
                children ??= new List<FBXNode>();
                children.Add(child);
            }
            // Leaf nodes get a null Nodes lookup rather than an empty one.
            node.Nodes = children?.ToLookup(n => n.Name);
            // Seeking to the end offset skips the closing zero record and any bytes that no child
            // consumed.
            _reader.BaseStream.Position = endOffset;
            return node;
        }

        /// <summary>Reads one property: a scalar, a string, raw bytes, or an array boxed into object[].</summary>
        private object ReadProperty()
        {
            var type = (char)_reader.ReadByte();
            switch (type)
            {
                case 'Y':
                    return _reader.ReadInt16();
                case 'C':
                    // The one-byte 'C' type becomes a bool, true for any non-zero byte.
                    return _reader.ReadByte() != 0;
                case 'I':
                    return _reader.ReadInt32();
                case 'F':
                    return _reader.ReadSingle();
                case 'D':
                    return _reader.ReadDouble();
                case 'L':
                    return _reader.ReadInt64();
                case 'S':
                    // Strings and raw data carry a 32-bit byte length before their bytes.
                    return Encoding.UTF8.GetString(_reader.ReadBytes(_reader.ReadInt32()));
                case 'R':
                    return _reader.ReadBytes(_reader.ReadInt32());
                case 'f':
                case 'd':
                case 'l':
                case 'i':
                case 'b':
                    return ReadArray(type);
                default:
                    throw new InvalidDataException("Unknown FBX property type '" + type + "'.");
            }
        }

        private object[] ReadArray(char type)
        {
            var length = _reader.ReadInt32();
            // Encoding 1 marks zlib-compressed bytes; any other value is read as uncompressed.
            var encoding = _reader.ReadInt32();
            var byteLength = _reader.ReadInt32();
            var bytes = _reader.ReadBytes(byteLength);
            if (encoding == 1)
            {
                using (var inflated = new MemoryStream())
                {
                    using (var zlib = new ZLibStream(new MemoryStream(bytes), CompressionMode.Decompress))
                    {
                        zlib.CopyTo(inflated);
                    }
                    bytes = inflated.ToArray();
                }
            }
            // length counts elements, not bytes: an 'i' array of length 3 decodes 12 bytes into
            // three boxed Int32 values.
            var values = new object[length];
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                for (var i = 0; i < length; i++)
                {
                    switch (type)
                    {
                        case 'f':
                            values[i] = reader.ReadSingle();
                            break;
                        case 'd':
                            values[i] = reader.ReadDouble();
                            break;
                        case 'l':
                            values[i] = reader.ReadInt64();
                            break;
                        case 'i':
                            values[i] = reader.ReadInt32();
                            break;
                        default:
                            // Only 'b' reaches here, and each byte becomes a bool.
                            values[i] = reader.ReadByte() != 0;
                            break;
                    }
                }
            }
            return values;
        }
    }
}
