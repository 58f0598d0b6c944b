/// <summary>
/// Marks the furniture undo commands; Clear drops what the command holds.
/// </summary>
public interface FunitureCommand
{
    void Clear();
}
