/// <summary>
/// Saved data handed back to a goods loader when a plan is reopened; each kind of goods
/// derives its own (DWRegainInfo for doors and windows).
/// </summary>
public class BaseStorageGood
{
}
