/*
 * Event bus: a lazily created single instance keeps one multicast delegate per EventType, register
 * appends to it and notify invokes it with the caller's arguments.
 */
using System.Collections.Generic;

/// <summary>
/// Event bus keyed by EventType: notify calls every handler registered for the type, in order.
/// </summary>
public class EventManager
{
    public enum EventType
    {
        ET_AttrPhysicalVariablesData,
        ET_CustomVariablesMaskData,
    }

    public delegate void EventHandler(params object[] args);

    private static EventManager instance;

    public static EventManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventManager();
            }
            return instance;
        }
    }

    private readonly Dictionary<EventType, EventHandler> handlers = new Dictionary<EventType, EventHandler>();

    public void register(EventType type, EventHandler handler)
    {
        EventHandler old;
        handlers.TryGetValue(type, out old);
        // With no entry old is null, and null + handler is just handler; adding the same handler
        // twice makes it run twice.
        handlers[type] = old + handler;
    }

    public void notify(EventType type, object[] args)
    {
        EventHandler handler;
        if (handlers.TryGetValue(type, out handler) && handler != null)
        {
            // Args is passed on as the params array itself, not wrapped in another array.
            handler(args);
        }
    }
}
