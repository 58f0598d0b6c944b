/// <summary>
/// Static broadcast per message type T; Dispatch calls every subscriber, or nothing without any.
/// </summary>
public class MessageInterface<T> {
    public delegate void MessageHandle(T arg);

    public static event MessageHandle msgHandler;

    public static void Dispatch(T arg) {
        msgHandler?.Invoke(arg);
    }
}
