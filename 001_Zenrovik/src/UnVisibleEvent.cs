/// <summary>
/// Handler of MBaseEvent.VisiEvent: shows or hides the parts of one engine type.
/// </summary>
public delegate void UnVisibleEvent(MEventType.EngineType type, bool visible);
