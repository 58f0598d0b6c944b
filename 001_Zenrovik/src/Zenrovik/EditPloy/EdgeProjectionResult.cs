/*
 * Pairs a 2D position with a bInverted flag as one value.
 */
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public struct EdgeProjectionResult
    {
        public Vector2 pos;
        public bool bInverted;
    }
}
