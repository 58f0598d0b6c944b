// Stands in for the Unity engine (MeshFilter, Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>Holds the mesh of an object; mesh gives this object's own copy.</summary>
    public sealed class MeshFilter : Component
    {
        private Mesh shared;
        private bool owned;

        public Mesh sharedMesh
        {
            get { return shared; }
            set
            {
                shared = value;
                owned = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (shared == null)
                {
                    shared = new Mesh();
                    owned = true;
                }
                else if (!owned)
                {
                    string n = shared.name;
                    shared = Object.Instantiate(shared);
                    shared.name = n + " Instance";
                    owned = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                owned = true;
            }
        }
    }

    /// <summary>
    /// Draws nothing; holds its materials and tells its world bounds.
    /// </summary>
    public class Renderer : Behaviour
    {
        private Material[] shared = new Material[0];

        public Material sharedMaterial
        {
            get { return shared.Length == 0 ? null : shared[0]; }
            set
            {
                if (shared.Length == 0)
                {
                    shared = new Material[1];
                }
                shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>
        /// This renderer's own copies of its materials: as in Unity, a material that is not yet
        /// this renderer's instance (one assigned by either setter, or another renderer's) is
        /// replaced by a copy the first time it is read.
        /// </summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    Instance(i);
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get { return shared.Length == 0 ? null : Instance(0); }
            set { sharedMaterial = value; }
        }

        private Material Instance(int i)
        {
            if (shared[i] != null && shared[i].instanceOwner != this)
            {
                shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", instanceOwner = this };
            }
            return shared[i];
        }

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public int sortingOrder { get; set; }

        /// <summary>The local bounds of what is drawn.</summary>
        internal virtual Bounds LocalBounds()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
        }

        /// <summary>World-space box around the drawn mesh.</summary>
        public Bounds bounds
        {
            get { return WorldBox(LocalBounds(), transform.localToWorldMatrix); }
        }

        internal static Bounds WorldBox(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center);
            Bounds b = new Bounds(c, Vector3.zero);
            Vector3 e = local.extents;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return b;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A renderer with its own mesh (bones are not moved).</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds()
        {
            return sharedMesh != null ? sharedMesh.bounds : new Bounds();
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
