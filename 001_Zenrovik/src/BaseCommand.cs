/// <summary>
/// An undoable step kept by CollectCommandManager: Forward does it the first time, Revoke undoes
/// it, Recovery redoes it.
/// </summary>
public interface BaseCommand
{
    void Forward();
    void Revoke();
    void Recovery();
}
