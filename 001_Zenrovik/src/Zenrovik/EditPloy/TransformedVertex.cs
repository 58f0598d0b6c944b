using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A position being moved: where it started, where it is now and the polygon corners that
    /// share it.
    /// </summary>
    public class TransformedVertex
    {
        public Vector3 init_pos;
        public Vector3 pos;
        public List<Token> tokens = new List<Token>();
    }
}
