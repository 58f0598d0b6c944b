using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// A wave-line (波打线) tile was picked.
    /// </summary>
    public struct OnProgrammeBoDaXian
    {
        public EnumList.ProgramMapType arg_type;
        public Texture2D arg_texrure;
    }
}
