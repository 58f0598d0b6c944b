// Stands in for the Unity engine (UnityEngine.Mesh, CombineInstance): plain stand-in, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One part of Mesh.CombineMeshes.</summary>
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    /// <summary>
    /// Triangle mesh data: vertices with their attributes and one triangle list per sub-mesh.
    /// Getters hand out copies, as Unity's do.
    /// </summary>
    public sealed class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private Vector3[] norms = new Vector3[0];
        private Vector4[] tans = new Vector4[0];
        private Vector2[] uv0 = new Vector2[0];
        private Vector2[] uv1 = new Vector2[0];
        private Color[] cols = new Color[0];
        private List<int[]> subs = new List<int[]> { new int[0] };
        private Bounds box;

        public Mesh()
        {
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount
        {
            get { return verts.Length; }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { norms = Fit(value); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uv0.Clone(); }
            set { uv0 = Fit(value); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])uv1.Clone(); }
            set { uv1 = Fit(value); }
        }

        /// <summary>One colour a vertex; empty until set, and a set array must match the vertex count.</summary>
        public Color[] colors
        {
            get { return (Color[])cols.Clone(); }
            set { cols = Fit(value); }
        }

        /// <summary>All sub-meshes' triangles; setting makes one sub-mesh.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subs)
                {
                    all.AddRange(s);
                }
                return all.ToArray();
            }
            set
            {
                Check(value);
                subs = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return subs.Count; }
            set
            {
                while (subs.Count < value)
                {
                    subs.Add(new int[0]);
                }
                if (value >= 0 && subs.Count > value)
                {
                    subs.RemoveRange(value, subs.Count - value);
                }
            }
        }

        public Bounds bounds
        {
            get { return box; }
            set { box = value; }
        }

        private T[] Fit<T>(T[] value)
        {
            if (value == null || value.Length == 0)
            {
                return new T[0];
            }
            if (value.Length != verts.Length)
            {
                Debug.LogError("Mesh.' " + typeof(T).Name + "' array is " + value.Length + " long, the vertex count is " + verts.Length);
                return new T[0];
            }
            return (T[])value.Clone();
        }

        private void Check(int[] tris)
        {
            if (tris == null)
            {
                return;
            }
            if (tris.Length % 3 != 0)
            {
                throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
            }
            foreach (int i in tris)
            {
                if (i < 0 || i >= verts.Length)
                {
                    throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                }
            }
        }

        public void SetTriangles(int[] tris, int submesh)
        {
            Check(tris);
            // A sub-mesh index past the end adds empty sub-meshes here; Unity reports an error
            // instead and needs subMeshCount raised first.
            if (submesh >= subs.Count)
            {
                subMeshCount = submesh + 1;
            }
            subs[submesh] = (int[])tris.Clone();
        }

        public void SetTriangles(List<int> tris, int submesh)
        {
            SetTriangles(tris.ToArray(), submesh);
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subs[submesh].Clone();
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// keepVertexLayout is ignored and every attribute array is emptied alike, while in Unity
        /// the flag decides whether the vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0];
            norms = new Vector3[0];
            tans = new Vector4[0];
            uv0 = new Vector2[0];
            uv1 = new Vector2[0];
            cols = new Color[0];
            subs = new List<int[]> { new int[0] };
            box = new Bounds();
        }

        /// <summary>
        /// Empty here: vertex and index order stay as given, whereas Unity reorders them for the
        /// GPU cache.
        /// </summary>
        public void Optimize()
        {
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                box = new Bounds();
                return;
            }
            Vector3 min = verts[0];
            Vector3 max = verts[0];
            foreach (Vector3 v in verts)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            box = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Each vertex gets the area-weighted normal of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            foreach (int[] s in subs)
            {
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
                    n[s[i]] += f;
                    n[s[i + 1]] += f;
                    n[s[i + 2]] += f;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            norms = n;
        }

        /// <summary>Tangents from the first uv set and the normals.</summary>
        public void RecalculateTangents()
        {
            int count = verts.Length;
            Vector3[] tan = new Vector3[count];
            Vector3[] bit = new Vector3[count];
            if (uv0.Length == count)
            {
                foreach (int[] s in subs)
                {
                    for (int i = 0; i + 2 < s.Length; i += 3)
                    {
                        int a = s[i], b = s[i + 1], c = s[i + 2];
                        Vector3 e1 = verts[b] - verts[a];
                        Vector3 e2 = verts[c] - verts[a];
                        Vector2 d1 = uv0[b] - uv0[a];
                        Vector2 d2 = uv0[c] - uv0[a];
                        float det = d1.x * d2.y - d2.x * d1.y;
                        float r = Mathf.Abs(det) < 1e-12f ? 0f : 1f / det;
                        Vector3 sdir = (e1 * d2.y - e2 * d1.y) * r;
                        Vector3 tdir = (e2 * d1.x - e1 * d2.x) * r;
                        tan[a] += sdir;
                        tan[b] += sdir;
                        tan[c] += sdir;
                        bit[a] += tdir;
                        bit[b] += tdir;
                        bit[c] += tdir;
                    }
                }
            }
            Vector4[] result = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 n = norms.Length == count ? norms[i] : Vector3.up;
                Vector3 t = tan[i] - n * Vector3.Dot(n, tan[i]);
                if (t.sqrMagnitude < 1e-12f)
                {
                    t = Vector3.Cross(n, Mathf.Abs(n.y) < 0.9f ? Vector3.up : Vector3.right);
                }
                t = t.normalized;
                float w = Vector3.Dot(Vector3.Cross(n, t), bit[i]) < 0f ? -1f : 1f;
                result[i] = new Vector4(t.x, t.y, t.z, w);
            }
            tans = result;
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine, mergeSubMeshes, true);
        }

        /// <summary>Joins meshes (moved by their matrices) into this one.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector3> n = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<Vector2> u2 = new List<Vector2>();
            List<int[]> parts = new List<int[]>();
            bool hasN = true, hasU = true, hasU2 = true;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                Mesh m = ci.mesh;
                int offset = v.Count;
                Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
                foreach (Vector3 p in m.verts)
                {
                    v.Add(mat.MultiplyPoint3x4(p));
                }
                hasN &= m.norms.Length == m.verts.Length;
                hasU &= m.uv0.Length == m.verts.Length;
                hasU2 &= m.uv1.Length == m.verts.Length;
                foreach (Vector3 p in m.norms)
                {
                    n.Add(mat.MultiplyVector(p).normalized);
                }
                u.AddRange(m.uv0);
                u2.AddRange(m.uv1);
                int[] src = m.subs[Mathf.Clamp(ci.subMeshIndex, 0, m.subs.Count - 1)];
                int[] t = new int[src.Length];
                for (int i = 0; i < src.Length; i++)
                {
                    t[i] = src[i] + offset;
                }
                parts.Add(t);
            }
            // Colours and tangents of the parts are not carried over, because Clear empties them
            // and only vertices, normals and the two uv sets are rebuilt; Unity's CombineMeshes
            // keeps those attributes too.
            Clear();
            verts = v.ToArray();
            norms = hasN ? n.ToArray() : new Vector3[0];
            uv0 = hasU ? u.ToArray() : new Vector2[0];
            uv1 = hasU2 ? u2.ToArray() : new Vector2[0];
            if (mergeSubMeshes)
            {
                List<int> all = new List<int>();
                parts.ForEach(all.AddRange);
                subs = new List<int[]> { all.ToArray() };
            }
            else
            {
                subs = parts.Count == 0 ? new List<int[]> { new int[0] } : parts;
            }
            RecalculateBounds();
        }

        /// <summary>The mesh of a primitive: a unit cube, or a 10 x 10 plane of 11 x 11 vertices.</summary>
        internal static Mesh Primitive(PrimitiveType type)
        {
            Mesh m = new Mesh();
            m.name = type.ToString();
            List<Vector3> v = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<int> t = new List<int>();
            if (type == PrimitiveType.Plane)
            {
                for (int z = 0; z <= 10; z++)
                {
                    for (int x = 0; x <= 10; x++)
                    {
                        v.Add(new Vector3(5f - x, 0f, 5f - z));
                        u.Add(new Vector2(x / 10f, z / 10f));
                    }
                }
                for (int z = 0; z < 10; z++)
                {
                    for (int x = 0; x < 10; x++)
                    {
                        int i = z * 11 + x;
                        t.AddRange(new[] { i, i + 11, i + 1, i + 1, i + 11, i + 12 });
                    }
                }
            }
            else
            {
                Vector3[] dirs = { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
                foreach (Vector3 d in dirs)
                {
                    Vector3 a = Mathf.Abs(d.y) > 0.5f ? Vector3.right : Vector3.up;
                    Vector3 b = Vector3.Cross(d, a);
                    int i = v.Count;
                    v.Add((d - a - b) * 0.5f);
                    v.Add((d - a + b) * 0.5f);
                    v.Add((d + a + b) * 0.5f);
                    v.Add((d + a - b) * 0.5f);
                    u.AddRange(new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) });
                    t.AddRange(new[] { i, i + 2, i + 1, i, i + 3, i + 2 });
                }
            }
            m.vertices = v.ToArray();
            m.uv = u.ToArray();
            m.triangles = t.ToArray();
            m.RecalculateNormals();
            return m;
        }
    }
}
