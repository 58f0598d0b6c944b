// Stands in for TriLib's model loader (TriLibCore.General.VertexData): plain stand-in, see README.
using System;

namespace TriLibCore.General
{
    /// <summary>
    /// One corner of a mesh as indices into the geometry group's lists (-1: none). Two corners
    /// with the same seven indices are the same output vertex.
    /// </summary>
    public struct VertexData : IEquatable<VertexData>
    {
        public readonly int VertexIndex;
        public readonly int NormalIndex;
        public readonly int UVIndex;
        public readonly int UV2Index;
        public readonly int UV3Index;
        public readonly int UV4Index;
        public readonly int ColorIndex;

        public VertexData(int vertexIndex, int normalIndex, int uvIndex, int uv2Index, int uv3Index, int uv4Index, int colorIndex)
        {
            VertexIndex = vertexIndex;
            NormalIndex = normalIndex;
            UVIndex = uvIndex;
            UV2Index = uv2Index;
            UV3Index = uv3Index;
            UV4Index = uv4Index;
            ColorIndex = colorIndex;
        }

        public bool Equals(VertexData other)
        {
            return VertexIndex == other.VertexIndex && NormalIndex == other.NormalIndex && UVIndex == other.UVIndex
                && UV2Index == other.UV2Index && UV3Index == other.UV3Index && UV4Index == other.UV4Index
                && ColorIndex == other.ColorIndex;
        }

        public override bool Equals(object obj)
        {
            return obj is VertexData other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(VertexIndex, NormalIndex, UVIndex, UV2Index, UV3Index, UV4Index, ColorIndex);
        }
    }
}
