/*
 * One-method contract: implementers supply OnPropertiesChanged, with no arguments or result.
 */
namespace Zenrovik.EditPloy
{
    public interface IPropertiesChanged
    {
        void OnPropertiesChanged();
    }
}
