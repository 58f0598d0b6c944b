/*
 * Describes one polygon face by its position indices plus per-corner normal, UV and color index
 * lists, and turns it into triangles. IndexToIndices returns corner positions within
 * VertexIndices, not vertex ids, read three at a time as triangles. Triangles and quads use fixed
 * tables. Faces with any other corner count use the list that BuildIndices fills by tessellating
 * the face with LibTessDotNet, so BuildIndices must run before IndexToIndices is read for those
 * faces.
 */
#region

using System.Collections.Generic;
using LibTessDotNet;
using UnityEngine;

#endregion

#pragma warning disable 1591

namespace TriLibCore.Fbx
{
	public class FBXPolygon
	{
		private IList<int> _polygonIndices;
		public System.Collections.Generic.List<int> NormalsIndicesList;
		public System.Collections.Generic.List<int> UVsIndicesList;
		public System.Collections.Generic.List<int> UVsIndicesList2;
		public System.Collections.Generic.List<int> UVsIndicesList3;
		public System.Collections.Generic.List<int> UVsIndicesList4;
		public System.Collections.Generic.List<int> ColorIndicesList;
		public readonly IList<int> VertexIndices;
		public int MaterialIndex;
		private static readonly IList<int> TriangleIndices = new[] { 0, 1, 2 };
		/// <summary>
		/// A quad with corners A, B, C and D splits into triangles ABC and CDA, that is, corner
		/// positions 0, 1, 2 and then 2, 3, 0.
		/// </summary>
		private static readonly IList<int> QuadIndices = new[] { 0, 1, 2, 2, 3, 0 };
		/// <summary>
		/// Returned when IsQuad is set, so the four corners come back in order instead of as two
		/// triangles.
		/// </summary>
		private static readonly IList<int> QuadOriginalIndices = new[] { 0, 1, 2, 3 };
		public bool IsQuad { get; }

		public IList<int> IndexToIndices
		{
			get
			{
				switch (VertexIndices.Count)
				{
					case 3:
						return TriangleIndices;
					case 4:
						return IsQuad ? QuadOriginalIndices : QuadIndices;
					default:
						return _polygonIndices;
				}
			}
		}

		/// <summary>
		/// Starts empty with IsQuad false; the capacity is only a hint, and the caller fills
		/// VertexIndices and the per-corner lists afterwards.
		/// </summary>
		public FBXPolygon(int numVerticesIndex)
		{
			VertexIndices = new List<int>(numVerticesIndex);
			_polygonIndices = new List<int>(numVerticesIndex);
			NormalsIndicesList = new List<int>(numVerticesIndex);
			UVsIndicesList = new List<int>(numVerticesIndex);
			UVsIndicesList2 = new List<int>(numVerticesIndex);
			UVsIndicesList3 = new List<int>(numVerticesIndex);
			UVsIndicesList4 = new List<int>(numVerticesIndex);
			ColorIndicesList = new List<int>(numVerticesIndex);
		}

		/// <summary>
		/// The params array itself becomes VertexIndices, so its length is fixed and it cannot be
		/// added to.
		/// </summary>
		public FBXPolygon(bool isQuad, params int[] vertexIndices)
		{
			VertexIndices = vertexIndices;
			_polygonIndices = new List<int>(vertexIndices.Length);
			NormalsIndicesList = new List<int>(vertexIndices.Length);
			UVsIndicesList = new List<int>(vertexIndices.Length);
			UVsIndicesList2 = new List<int>(vertexIndices.Length);
			UVsIndicesList3 = new List<int>(vertexIndices.Length);
			UVsIndicesList4 = new List<int>(vertexIndices.Length);
			ColorIndicesList = new List<int>(vertexIndices.Length);
			IsQuad = isQuad;
		}

		/// <summary>
		/// Builds the Indices for the FBXPolygon.
		/// </summary>
		/// <param name="vertices">The FBXPolygon collection of Positions.</param>
		public void BuildIndices(IList<Vector3> vertices)
		{
			try
			{
				var contourData = new ContourVertex[VertexIndices.Count];
				for (var i = 0; i < VertexIndices.Count; i++)
				{
					var positionIndex = VertexIndices[i];
					var position = vertices[positionIndex];
					// Each contour vertex carries its corner position i as Data, which is how
					// tessellated triangles map back to corners.
					var contourVertex = new ContourVertex(new Vec3(position.x, position.y,
							position.z),
						i);
					contourData[i] = contourVertex;
				}
				var tess = new Tess();
				tess.AddContour(contourData);
				tess.Tessellate();
				// ElementCount counts triangles and Elements holds three vertex indices per
				// triangle, so triangle i starts at i * 3; for example, triangle 2 uses elements
				// 6, 7 and 8.
				for (var i = 0; i < tess.ElementCount; i++)
				{
					var index = i * 3;
					var vertexId0 = (int) tess.Vertices[tess.Elements[index]].Data;
					var vertexId1 = (int) tess.Vertices[tess.Elements[index + 1]].Data;
					var vertexId2 = (int) tess.Vertices[tess.Elements[index + 2]].Data;
					_polygonIndices.Add(vertexId0);
					_polygonIndices.Add(vertexId1);
					_polygonIndices.Add(vertexId2);
				}
			}
			catch
			{
				// On any exception, triangles already added are discarded along with the
				// per-corner normal, UV and color lists, leaving those lists empty.
				ReaderBase.WriteLog("Error tesselating geometry");
				_polygonIndices.Clear();
				NormalsIndicesList.Clear();
				UVsIndicesList.Clear();
				UVsIndicesList2.Clear();
				UVsIndicesList3.Clear();
				UVsIndicesList4.Clear();
				ColorIndicesList.Clear();
			}

		}
	}
}
