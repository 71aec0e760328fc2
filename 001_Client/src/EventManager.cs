using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events by EventIdx: Send calls every handler registered for the index, in
/// registration order, with the one parameter.
/// </summary>
public static class EventManager
{
    private static Dictionary<EventIdx, List<Action<object>>> _handlers = new Dictionary<EventIdx, List<Action<object>>>();

    /// <summary>
    /// With unique, a handler already registered for the index is not added again.
    /// </summary>
    public static void Regist(EventIdx idx, Action<object> handler, bool unique = false)
    {
        List<Action<object>> list;
        if (!_handlers.TryGetValue(idx, out list))
        {
            list = new List<Action<object>>();
            _handlers[idx] = list;
        }
        if (unique && list.Contains(handler))
        {
            return;
        }
        list.Add(handler);
    }

    public static void UnRegist(EventIdx idx, Action<object> handler)
    {
        List<Action<object>> list;
        if (_handlers.TryGetValue(idx, out list))
        {
            list.Remove(handler);
        }
    }

    public static void Send(EventIdx idx, object param = null)
    {
        List<Action<object>> list;
        if (!_handlers.TryGetValue(idx, out list))
        {
            return;
        }
        // A handler may unregister itself while the event is sent.
        Action<object>[] handlers = list.ToArray();
        for (int i = 0; i < handlers.Length; i++)
        {
            handlers[i](param);
        }
    }
}
