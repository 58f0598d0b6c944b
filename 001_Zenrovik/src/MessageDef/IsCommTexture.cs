using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// A texture was picked to paint a surface with; showMouseIcon makes it follow the cursor.
    /// </summary>
    public struct IsCommTexture
    {
        public bool showMouseIcon;
        public Texture arg_texture;
        public string arg_id;
        public EnumList.ProgramMapType programType;
    }
}
