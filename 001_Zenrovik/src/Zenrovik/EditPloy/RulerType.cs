/*
 * Two ruler frames, Global and Local; Global is the default zero value.
 */
namespace Zenrovik.EditPloy
{
    public enum RulerType
    {
        Global,
        Local
    }
}
