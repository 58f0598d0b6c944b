using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// The tracing-image ruler turned on or off at m_po.
    /// </summary>
    public struct OnRulerScale
    {
        public bool m_ison;
        public Vector3 m_po;
    }
}
