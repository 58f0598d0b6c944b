/// <summary>
/// Handlers of the CommandEvent undo, redo and remove-link events.
/// </summary>
public delegate void RevokeDelegate();

public delegate void RecoveryDelegate();

public delegate void RemoveLinkDelegate(BaseCommand command);
