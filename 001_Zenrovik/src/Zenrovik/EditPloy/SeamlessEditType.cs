/*
 * Three seamless edit scopes; Single is 0, which makes it the default.
 */
namespace Zenrovik.EditPloy
{
    public enum SeamlessEditType
    {
        Single,
        All,
        Group
    }
}
