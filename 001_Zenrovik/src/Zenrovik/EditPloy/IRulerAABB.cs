/*
 * One-method contract: implementers return an AABB value from GetRulerAABB, with no arguments.
 */
namespace Zenrovik.EditPloy
{
    public interface IRulerAABB
    {
        AABB GetRulerAABB();
    }
}
