// Stands in for the Unity engine (UnityEngine.Material, Shader): plain stand-in, see README.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader named by its path; there is no program behind it.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (each name gives one shared object).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader here, even one no shader has, unlike Unity, where
            // Shader.Find returns null for an unknown name.
            if (!known.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                known[name] = s;
            }
            return s;
        }
    }

    /// <summary>
    /// A bag of shader properties by name: colors, floats, textures with their scale and offset.
    /// </summary>
    public class Material : Object
    {
        private static readonly string[] standard = { "_Color", "_MainTex", "_Glossiness", "_Metallic", "_BumpMap", "_BumpScale", "_EmissionColor", "_Cutoff", "_Mode", "_SrcBlend", "_DstBlend", "_ZWrite" };
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        private readonly Dictionary<string, Vector4> st = new Dictionary<string, Vector4>();
        private readonly HashSet<string> keywords = new HashSet<string>();
        private int queue = -1;

        /// <summary>The renderer whose own copy this is (Renderer.material made it), or null.</summary>
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public int renderQueue
        {
            // With no queue set this stub always gives 2000, whatever the shader, while Unity
            // takes the shader's own queue.
            get { return queue < 0 ? 2000 : queue; }
            set { queue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        /// <summary>Copies the shader and every property of another material.</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            queue = mat.queue;
            props.Clear();
            st.Clear();
            keywords.Clear();
            foreach (KeyValuePair<string, object> kv in mat.props)
            {
                props[kv.Key] = kv.Value;
            }
            foreach (KeyValuePair<string, Vector4> kv in mat.st)
            {
                st[kv.Key] = kv.Value;
            }
            keywords.UnionWith(mat.keywords);
        }

        public bool HasProperty(string nameId)
        {
            // Any name in standard counts as present whatever the shader is, unlike Unity, which
            // asks the shader for the property.
            return props.ContainsKey(nameId) || System.Array.IndexOf(standard, nameId) >= 0;
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public void SetColor(string nameId, Color value)
        {
            props[nameId] = value;
        }

        public Color GetColor(string nameId)
        {
            return Get(nameId, nameId == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f));
        }

        public void SetFloat(string nameId, float value)
        {
            props[nameId] = value;
        }

        public float GetFloat(string nameId)
        {
            return Get(nameId, 0f);
        }

        public void SetInt(string nameId, int value)
        {
            props[nameId] = (float)value;
        }

        public void SetTexture(string nameId, Texture value)
        {
            props[nameId] = value;
        }

        public Texture GetTexture(string nameId)
        {
            return Get<Texture>(nameId, null);
        }

        public void SetTextureScale(string nameId, Vector2 scale)
        {
            Vector4 v = ST(nameId);
            st[nameId] = new Vector4(scale.x, scale.y, v.z, v.w);
        }

        public Vector2 GetTextureScale(string nameId)
        {
            Vector4 v = ST(nameId);
            return new Vector2(v.x, v.y);
        }

        private Vector4 ST(string nameId)
        {
            Vector4 v;
            return st.TryGetValue(nameId, out v) ? v : new Vector4(1f, 1f, 0f, 0f);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        /// <summary>Nothing is drawn: the pass is accepted.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }
}
