using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BRAMENIA
{
    /// <summary>
    /// The render side of a mesh object: the mesh as the text lists the scene XML sends (positions,
    /// normals and UVs in the renderer's axes, then per submesh the face sizes and vertex indices),
    /// which rays see it, and one shader graph per submesh built from the renderer's materials.
    /// </summary>
    public class BocsCyclesMaterial : BocsCyclesGraphBase
    {
        /// <summary>
        /// Ray kinds that see an object; the scene XML sends the sum as a number.
        /// </summary>
        [System.Flags]
        public enum Visibility
        {
            Camera = 1,
            Diffuse = 2,
            Glossy = 4,
            Transmission = 8,
            Scatter = 16,
            Shadow = 32,
        }

        public static Visibility allvisibility = Visibility.Camera | Visibility.Diffuse | Visibility.Glossy | Visibility.Transmission | Visibility.Scatter | Visibility.Shadow;

        public Visibility _visibility = allvisibility;

        /// <summary>
        /// Seen by every ray but casts no shadow (walls and ceilings, so sun and room lights reach
        /// through them), still showing in reflections (反射).
        /// </summary>
        public Visibility _visibility_noShadowFanshe = allvisibility & ~Visibility.Shadow;

        public Mesh mesh;

        /// <summary>
        /// Keep the mesh text once built; off rebuilds it at every send.
        /// </summary>
        public bool _cacheMesh = true;

        public string _P = "";
        public string _N = "";
        public string _UV = "";
        public string[] _nverts = new string[0];
        public string[] _verts = new string[0];

        /// <summary>
        /// One graph per submesh (at least one, at most the 32 graph slots).
        /// </summary>
        public override int GetGraphCount()
        {
            if (mesh == null)
            {
                return 1;
            }
            return Mathf.Clamp(mesh.subMeshCount, 1, _nodes.Length);
        }

        /// <summary>
        /// Reads the MeshFilter's mesh into the text fields; Unity (x, y, z) is written as
        /// (x, -z, y) as the scene XML does for transforms. Missing normals or UVs give empty text.
        /// </summary>
        public void UpdateMesh()
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            mesh = mf != null ? mf.sharedMesh : null;
            if (mesh == null)
            {
                return;
            }

            Vector3[] v = mesh.vertices;
            Vector3[] n = mesh.normals;
            Vector2[] uv = mesh.uv;
            StringBuilder p = new StringBuilder();
            StringBuilder nb = new StringBuilder();
            StringBuilder ub = new StringBuilder();
            for (int i = 0; i < v.Length; i++)
            {
                p.Append(v[i].x).Append(' ').Append(-v[i].z).Append(' ').Append(v[i].y).Append(' ');
                if (n.Length == v.Length)
                {
                    nb.Append(n[i].x).Append(' ').Append(-n[i].z).Append(' ').Append(n[i].y).Append(' ');
                }
                if (uv.Length == v.Length)
                {
                    ub.Append(uv[i].x).Append(' ').Append(uv[i].y).Append(' ');
                }
            }
            _P = p.ToString().TrimEnd();
            _N = nb.ToString().TrimEnd();
            _UV = ub.ToString().TrimEnd();

            _nverts = new string[mesh.subMeshCount];
            _verts = new string[mesh.subMeshCount];
            for (int s = 0; s < mesh.subMeshCount; s++)
            {
                int[] tris = mesh.GetTriangles(s);
                StringBuilder nv = new StringBuilder();
                for (int t = 0; t < tris.Length / 3; t++)
                {
                    nv.Append(t == 0 ? "3" : " 3");
                }
                _nverts[s] = nv.ToString();
                _verts[s] = string.Join(" ", tris);
            }
        }

        /// <summary>
        /// Rebuilds the mesh text and the graphs from the materials now on the renderer. Submesh i
        /// uses material i (the last one when there are fewer), the texture that SaveModelTexture
        /// cached for it and the render class that RenderMaterials gave it in MeshShaderType.
        /// </summary>
        public void Reset()
        {
            UpdateMesh();
            Renderer r = GetComponent<Renderer>();
            Material[] mats = r != null ? r.sharedMaterials : new Material[0];
            MeshShaderType mst = GetComponent<MeshShaderType>();
            for (int i = 0; i < GetGraphCount(); i++)
            {
                Material m = mats.Length > 0 ? mats[Mathf.Min(i, mats.Length - 1)] : null;
                string tex = mst != null && i < mst.texNames.Length ? mst.texNames[i] : null;
                ModelShaderType type = mst != null && i < mst.modelShaderTypes.Length ? mst.modelShaderTypes[i] : ModelShaderType.none;
                SetGraph(i, MaterialGraph(m, type, tex));
            }
        }

        /// <summary>
        /// Glass: glass_bsdf of the colour. Otherwise principled_bsdf: colour, metallic,
        /// roughness = 1 - glossiness, emission colour; with a cached texture, image_texture (UVs
        /// scaled by the material's tiling) feeds the base colour.
        /// </summary>
        private string MaterialGraph(Material m, ModelShaderType type, string tex)
        {
            Color c = m != null ? m.color : Color.white;
            BocsNodeBase output = new BocsNodeBase("output");
            BocsSlotBase surface = output.AddSlot("surface");
            List<BocsNodeBase> nodes = new List<BocsNodeBase>();

            if (type == ModelShaderType.glass_ixvovik)
            {
                BocsNodeBase glass = new BocsNodeBase("glass_bsdf");
                glass.AddSlot("color", BocsCyclesNodeManager.ColorToString(c));
                glass.AddSlot("roughness", "0");
                glass.AddSlot("IOR", "1.45");
                glass.AddSlot("BSDF").Connect(surface);
                nodes.Add(glass);
                nodes.Add(output);
                return BocsCyclesNodeManager.SaveGraph(nodes);
            }

            BocsNodeBase bsdf = new BocsNodeBase("principled_bsdf");
            BocsSlotBase baseColor = bsdf.AddSlot("base_color", BocsCyclesNodeManager.ColorToString(c));
            if (m != null)
            {
                bsdf.AddSlot("metallic", m.GetFloat("_Metallic").ToString());
                bsdf.AddSlot("roughness", (1 - m.GetFloat("_Glossiness")).ToString());
                if (m.HasProperty("_EmissionColor"))
                {
                    bsdf.AddSlot("emission", BocsCyclesNodeManager.ColorToString(m.GetColor("_EmissionColor")));
                }
            }
            bsdf.AddSlot("BSDF").Connect(surface);
            nodes.Add(bsdf);

            if (!string.IsNullOrEmpty(tex))
            {
                Vector2 scale = m != null ? m.mainTextureScale : Vector2.one;
                BocsNodeBase coord = new BocsNodeBase("texture_coordinate");
                BocsNodeBase mapping = new BocsNodeBase("mapping");
                BocsNodeBase image = new BocsNodeBase("image_texture");
                BocsSlotBase mapIn = mapping.AddSlot("vector");
                mapping.AddSlot("scale", scale.x + " " + scale.y + " 1");
                coord.AddSlot("UV").Connect(mapIn);
                BocsSlotBase imageIn = image.AddSlot("vector");
                image.AddSlot("filename", Singleton<SaveModelTexture>.Instance.CyclePath + tex);
                mapping.AddSlot("vector").Connect(imageIn);
                image.AddSlot("color").Connect(baseColor);
                nodes.Add(coord);
                nodes.Add(mapping);
                nodes.Add(image);
            }
            nodes.Add(output);
            return BocsCyclesNodeManager.SaveGraph(nodes);
        }
    }
}
