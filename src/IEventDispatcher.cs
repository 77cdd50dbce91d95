/// <summary>
/// Event listener contract keyed by a type string, where listeners take a BaseEvent and are added
/// with a priority and a weak-reference flag. Listeners can be removed one at a time or all at once
/// for a type, and DispatchEvent takes the event itself.
/// </summary>
public interface IEventDispatcher
{
    void AddEventListener(string type, System.Action<BaseEvent> listener, int priority, bool useWeakReference);
    void RemoveEventListener(string type, System.Action<BaseEvent> listener);
    void RemoveEventListeners(string type);
    bool HasEventListener(string type);
    void DispatchEvent(BaseEvent evt);
}
