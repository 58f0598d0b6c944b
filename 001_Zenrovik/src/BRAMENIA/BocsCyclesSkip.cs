using UnityEngine;

namespace BRAMENIA
{
    /// <summary>
    /// Marker: a camera or light on an object with this component gets no render component when
    /// BShotRenderManager prepares a render.
    /// </summary>
    public class BocsCyclesSkip : MonoBehaviour
    {
    }
}
