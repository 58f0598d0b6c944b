namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Base of the value sets the tools expose (thickness, distance, colour ...). Each tool makes
    /// its own set through BaseTool.SetProperties.
    /// </summary>
    public class BaseToolProperties
    {
    }
}
