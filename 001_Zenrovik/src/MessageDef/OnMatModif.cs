using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// A cabinet material changed.
    /// </summary>
    public struct OnMatModif
    {
        public Texture arg_texture;
        public int arg_matID;
    }
}
