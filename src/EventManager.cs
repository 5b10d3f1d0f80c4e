/*
 * Keeps one multicast delegate per event name. Adding combines a handler into it, and removing
 * takes the handler out and drops the name once none are left. Dispatching casts the stored
 * delegate to the matching Action type and calls every handler with the name and values.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Listeners keyed by event name. A handler gets the event's name first, then its values, e.g.
/// OnAdRes(string key, bool bRes); dispatching a name nobody listens to does nothing.
/// </summary>
public class EventManager : BaseManager<EventManager>
{
    private Dictionary<string, Delegate> _listeners = new Dictionary<string, Delegate>();

    public void AddEventListener<T>(string name, Action<string, T> handler)
    {
        AddListener(name, handler);
    }

    public void AddEventListener<T1, T2>(string name, Action<string, T1, T2> handler)
    {
        AddListener(name, handler);
    }

    public void RemoveListener<T>(string name, Action<string, T> handler)
    {
        Delegate listener;
        if (_listeners.TryGetValue(name, out listener))
        {
            listener = Delegate.Remove(listener, handler);
            // Remove gives null once the last handler is gone, so the name is dropped instead of
            // being kept with a null delegate.
            if (listener == null)
                _listeners.Remove(name);
            else
                _listeners[name] = listener;
        }
    }

    public void DispatchEvent<T>(string name, T arg)
    {
        Delegate listener;
        if (_listeners.TryGetValue(name, out listener))
            ((Action<string, T>)listener)(name, arg);
    }

    public void DispatchEvent<T1, T2>(string name, T1 arg1, T2 arg2)
    {
        Delegate listener;
        if (_listeners.TryGetValue(name, out listener))
            ((Action<string, T1, T2>)listener)(name, arg1, arg2);
    }

    private void AddListener(string name, Delegate handler)
    {
        Delegate listener;
        _listeners.TryGetValue(name, out listener);
        // Combine treats a missing name's null as empty, so a first handler is stored as is; all
        // of a name's handlers must share one delegate type, since Combine throws on mixed types.
        _listeners[name] = Delegate.Combine(listener, handler);
    }
}
