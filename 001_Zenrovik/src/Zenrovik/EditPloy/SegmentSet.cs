namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The loops of a polygon, as SimplePolygon.Segments hands them out. For a closed polygon
    /// loop 0 is the outline and the others are holes; an open polygon has only polylines.
    /// </summary>
    public class SegmentSet
    {
        private readonly SimplePolygon owner_;

        public SegmentSet(SimplePolygon owner)
        {
            owner_ = owner;
        }

        public int GetLoopCount()
        {
            return owner_.Loops.Count;
        }

        public Segment GetLoop(int index)
        {
            return owner_.Loops[index];
        }

        public Segment GetOutsideLoop()
        {
            return owner_.Loops.Count == 0 ? null : owner_.Loops[0];
        }

        public int GetHoleCount()
        {
            return owner_.HasHoles() ? owner_.Loops.Count - 1 : 0;
        }

        public Segment GetHole(int index)
        {
            return owner_.Loops[index + 1];
        }

        /// <summary>
        /// A closed polygon whose outline is the hole, facing the same way as the owner; its loop
        /// therefore runs the other way round from the hole.
        /// </summary>
        public SimplePolygon GetHolePolygon(int index)
        {
            SimplePolygon hole = new SimplePolygon(GetHole(index).vertices, owner_.Plane, false, owner_.Flags);
            return hole;
        }
    }
}
