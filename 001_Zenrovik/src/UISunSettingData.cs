/// <summary>
/// Empty data object for the sun settings panel, carrying no fields.
/// </summary>
public class UISunSettingData : UIData
{
}
