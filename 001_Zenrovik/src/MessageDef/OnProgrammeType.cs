using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// A tile laying programme was picked.
    /// </summary>
    public struct OnProgrammeType
    {
        public EnumList.ProgramMapType arg_type;
        public Texture2D arg_texrure;
    }
}
