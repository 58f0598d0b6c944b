/// <summary>
/// Empty data object passed to the exit dialog's Init.
/// </summary>
public class UIStateData : UIData
{
}
