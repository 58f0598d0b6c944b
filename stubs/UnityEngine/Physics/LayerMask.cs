// Stands in for the Unity engine (UnityEngine.LayerMask and the project's layer settings): plain stand-in, see README.
namespace UnityEngine
{
    /// <summary>
    /// A set of layers as bits. Layer names are the project's layer settings.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        static LayerMask()
        {
            string[] set =
            {
                "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                "WallLayer", "FloorLayer", "RoofLayer", "Jiaju_wall", "Jiaju_floor", "Jiaju_roof", "Tihuan_material", "Auxiliary",
                "Tool", "Closet", "Frame", "Board", "JiaoXian", "JieGou", "Point", "EditRegion", "Tile", "TuzhiBack"
            };
            set.CopyTo(names, 0);
        }

        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask m)
        {
            return m.mask;
        }

        public static implicit operator LayerMask(int bits)
        {
            LayerMask m;
            m.mask = bits;
            return m;
        }

        /// <summary>The layer index of a name, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }

    }
}
