/// <summary>
/// Holds one name and one value, both as plain strings.
/// </summary>
public class ModifyVariableData
{
	public string name;
	public string value;
}
