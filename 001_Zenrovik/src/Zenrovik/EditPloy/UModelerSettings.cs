namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Editor-wide settings of the modeller.
    /// </summary>
    public static class UModelerSettings
    {
        /// <summary>
        /// How far a point picked on a scene surface is lifted off it along its normal, so drawn
        /// shapes do not fight with the surface below.
        /// </summary>
        public static float globalOffset = 0.001f;

        /// <summary>
        /// The gizmo the transform tools show.
        /// </summary>
        public static EGizmoType gizmoType = EGizmoType.Translation;
    }
}
