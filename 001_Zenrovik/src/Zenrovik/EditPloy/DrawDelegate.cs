/*
 * A parameterless, void-returning callback type that any matching method can fill.
 */
namespace Zenrovik.EditPloy
{
    public delegate void DrawDelegate();
}
