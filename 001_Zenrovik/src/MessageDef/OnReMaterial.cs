using System.Collections.Generic;
using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// Re-textures a surface; arg_texture stays shared with the sender.
    /// </summary>
    public struct OnReMaterial
    {
        public GameObject arg_obj;
        public List<Texture> arg_texture;
        public string texId;
    }
}
