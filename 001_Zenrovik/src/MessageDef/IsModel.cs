using UnityEngine;

namespace MessageDef
{
    /// <summary>
    /// A product was selected in the scene.
    /// </summary>
    public struct IsModel
    {
        public GameObject arg_obj;
    }
}
