using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Every distinct corner position of a set of polygons, each with the corners (tokens) that
    /// share it. Positions within Comparer.kEpsilon are one vertex.
    /// </summary>
    public class VertexDict
    {
        private readonly List<VertexInfo> infos_ = new List<VertexInfo>();
        private readonly SortedDictionary<Vector3, VertexInfo> byPos_ = new SortedDictionary<Vector3, VertexInfo>(new Vector3Comparer());

        public VertexDict(List<SimplePolygon> polygons)
        {
            for (int p = 0; p < polygons.Count; ++p)
            {
                SimplePolygon polygon = polygons[p];
                int count = polygon.GetVertexCount();
                for (int i = 0; i < count; ++i)
                {
                    Vertex v = polygon.GetVertex(i);
                    VertexInfo info = FindVertexByPos(v.pos);
                    if (info == null)
                    {
                        info = new VertexInfo(v.pos, v.uv, v.color);
                        infos_.Add(info);
                        byPos_.Add(v.pos, info);
                    }
                    info.tokens.Add(new Token(polygon, i));
                }
            }
        }

        public int GetVertexCount()
        {
            return infos_.Count;
        }

        public VertexInfo GetVertexInfo(int index)
        {
            return infos_[index];
        }

        public Vector3 GetVertexPos(int index)
        {
            return infos_[index].pos;
        }

        /// <summary>
        /// Null when no polygon has a corner there.
        /// </summary>
        public VertexInfo FindVertexByPos(Vector3 pos)
        {
            VertexInfo info;
            return byPos_.TryGetValue(pos, out info) ? info : null;
        }
    }
}
