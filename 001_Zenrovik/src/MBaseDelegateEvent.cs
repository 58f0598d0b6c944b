using UnityEngine;

/// <summary>
/// Handler of MBaseEvent.BaseEvent: a drag or attach event of type at the mouse position.
/// </summary>
public delegate bool MBaseDelegateEvent(MEventType.EventType type, Object sender, Vector3 mousePosi);
