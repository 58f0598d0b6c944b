/*
 * Four bevel tool stages, valued 0 to 3 in declaration order.
 */
namespace Zenrovik.EditPloy
{
    public enum BevelToolStage
    {
        Started,
        Ready,
        Bevel,
        Finished
    }
}
