using UnityEngine.UI;

namespace MessageDef
{
    /// <summary>
    /// A floor material was picked.
    /// </summary>
    public struct OnFloorMaterial
    {
        public RawImage arg_RawImg;
        public string name;
        public string texId;
    }
}
