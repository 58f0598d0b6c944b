namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Constants shared by the editing code.
    /// </summary>
    public static class EditorDecl
    {
        /// <summary>
        /// A moved element snaps to a polygon or vertex closer than this, in local units.
        /// </summary>
        public const float kTransformSnapRange = 0.05f;
    }
}
