// Stands in for the Unity engine (UnityEngine.Resources, TextAsset): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>A file's text or bytes.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] data)
        {
            content = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(content); }
        }

        public byte[] bytes
        {
            get { return content; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Loads from the folder the host set (EngineHost.ResourcesRoot): .prefab views become
    /// GameObjects, .png/.jpg textures (or sprites), .mat materials, .asset files a ScriptableObject
    /// or RenderTexture ("class: Name" then "field = value" lines), any other file a TextAsset.
    /// A path with no file gives null. Each asset is loaded once and then shared.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly string[] images = { ".png", ".jpg", ".jpeg" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path, systemTypeInstance);
            return file == null ? null : LoadFile(file, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        /// <summary>Every asset of the type in the folder (and below it), or the one file of that path.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string root = EngineHost.ResourcesRoot;
            if (root == null)
            {
                return list.ToArray();
            }
            string dir = Path.Combine(root, path);
            if (Directory.Exists(dir))
            {
                List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files)
                {
                    if (Fits(f, systemTypeInstance))
                    {
                        Object o = LoadFile(f, systemTypeInstance);
                        if (o != null)
                        {
                            list.Add(o);
                        }
                    }
                }
            }
            else
            {
                Object o = Load(path, systemTypeInstance);
                if (o != null)
                {
                    list.Add(o);
                }
            }
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }

        private static bool Fits(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool image = Array.IndexOf(images, ext) >= 0;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return ext == ".prefab";
            }
            if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type))
            {
                return image;
            }
            if (type == typeof(Material))
            {
                return ext == ".mat";
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(RenderTexture))
            {
                return ext == ".asset";
            }
            if (type == typeof(TextAsset))
            {
                return ext != ".prefab" && ext != ".mat" && ext != ".asset" && !image;
            }
            return type == typeof(Object);
        }

        private static string FindFile(string path, Type type)
        {
            string root = EngineHost.ResourcesRoot;
            if (root == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            List<string> found = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == name && Fits(f, type))
                {
                    found.Add(f);
                }
            }
            found.Sort(StringComparer.Ordinal);
            return found.Count == 0 ? null : found[0];
        }

        private static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool sprite = type == typeof(Sprite);
            string key = file + (sprite ? "|sprite" : "");
            Object o;
            if (cache.TryGetValue(key, out o) && o)
            {
                return Pick(o, type);
            }
            string assetName = Path.GetFileNameWithoutExtension(file);
            if (ext == ".prefab")
            {
                o = ViewLoader.Load(File.ReadAllLines(file), assetName);
            }
            else if (Array.IndexOf(images, ext) >= 0)
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                tex.name = assetName;
                o = tex;
                if (sprite)
                {
                    Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    s.name = assetName;
                    o = s;
                }
            }
            else if (ext == ".mat")
            {
                o = ReadMaterial(File.ReadAllLines(file));
                o.name = assetName;
            }
            else if (ext == ".asset")
            {
                o = ViewLoader.LoadAsset(File.ReadAllLines(file), type);
                if (o == null)
                {
                    return null;
                }
                o.name = assetName;
            }
            else
            {
                o = new TextAsset(File.ReadAllBytes(file));
                o.name = assetName;
            }
            cache[key] = o;
            return Pick(o, type);
        }

        /// <summary>The asset as the asked type (a component of a view's root), or null.</summary>
        private static Object Pick(Object o, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) && o is GameObject)
            {
                return ((GameObject)o).GetComponent(type);
            }
            return type.IsInstanceOfType(o) ? o : null;
        }

        /// <summary>A material file: "shader: NAME", then "_Prop: r g b a" (color), "_Prop: x" (float) or "_Prop: path" (texture).</summary>
        private static Material ReadMaterial(string[] lines)
        {
            Material m = new Material(Shader.Find("Standard"));
            foreach (string raw in lines)
            {
                int colon = raw.IndexOf(':');
                if (colon < 0 || raw.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                string key = raw.Substring(0, colon).Trim();
                string value = raw.Substring(colon + 1).Trim();
                string[] parts = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                float f;
                if (key == "shader")
                {
                    m.shader = Shader.Find(value);
                }
                else if (parts.Length == 4 && float.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
                {
                    float[] c = Array.ConvertAll(parts, p => float.Parse(p, System.Globalization.CultureInfo.InvariantCulture));
                    m.SetColor(key, new Color(c[0], c[1], c[2], c[3]));
                }
                else if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
                {
                    m.SetFloat(key, f);
                }
                else
                {
                    m.SetTexture(key, Load<Texture2D>(value));
                }
            }
            return m;
        }
    }
}
