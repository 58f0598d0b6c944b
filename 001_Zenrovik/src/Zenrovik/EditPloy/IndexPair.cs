namespace Zenrovik.EditPloy
{
    /// <summary>
    /// An edge of a polygon as the indices of its two vertices (in GetVertex numbering), with its
    /// selection state.
    /// </summary>
    public class IndexPair
    {
        public int index0;
        public int index1;
        public CompElement selection = CompElement.NONE;

        public IndexPair(int index0, int index1)
        {
            this.index0 = index0;
            this.index1 = index1;
        }
    }
}
