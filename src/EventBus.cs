/*
 * Keeps one combined delegate per event name in a static dictionary; handlers run in the order
 * they were added, and a handler added twice runs twice.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named events: each name keeps its listeners until they are removed.
/// </summary>
public static class EventBus
{
    private static readonly Dictionary<string, Action> events = new Dictionary<string, Action>();

    public static void AddEventListener(string eventName, Action handler)
    {
        Action handlers;
        events.TryGetValue(eventName, out handlers);
        // For an unknown name TryGetValue leaves handlers null, and null plus the handler is just
        // that handler.
        events[eventName] = handlers + handler;
    }

    public static void RemoveEventListener(string eventName, Action handler)
    {
        Action handlers;
        if (events.TryGetValue(eventName, out handlers))
        {
            events[eventName] = handlers - handler;
        }
    }

    public static void TriggerEvent(string eventName)
    {
        Action handlers;
        // Removing the last handler stores null, so the null check is needed.
        if (events.TryGetValue(eventName, out handlers) && handlers != null)
        {
            handlers();
        }
    }
}
