/*
 * A delegate type with no parameters and no return value, for a notification callback.
 */
namespace Zenrovik.EditPloy
{
    public delegate void InspectorValueChanged();
}
