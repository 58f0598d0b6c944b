/*
 * Three selection states; Selected holds 0 and so is the default.
 */
namespace Zenrovik.EditPloy
{
    public enum SelectionType
    {
        Selected,
        UnSelected,
        SharedSelected
    }
}
