/*
 * One-method contract: implementers supply PropertyFields, taking no arguments and returning
 * nothing.
 */
namespace Zenrovik.EditPloy
{
    public interface IPropertyFields
    {
        void PropertyFields();
    }
}
