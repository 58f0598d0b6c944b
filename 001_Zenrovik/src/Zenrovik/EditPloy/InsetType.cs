/*
 * Two inset modes, with Individual at 0 and therefore the default.
 */
namespace Zenrovik.EditPloy
{
    public enum InsetType
    {
        Individual,
        Group
    }
}
