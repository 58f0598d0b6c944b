namespace Zenrovik.EditPloy
{
    // Arc stage. Mostly for only internal.
    enum EArcStage
    {
        /// <summary>
        /// The enum has no access modifier, so it is internal; PutFirstSpot is its default.
        /// </summary>
        PutFirstSpot,
        PutSecondSpot,
        DrawArc,
        Done,
        AssignProperties
    }
}
