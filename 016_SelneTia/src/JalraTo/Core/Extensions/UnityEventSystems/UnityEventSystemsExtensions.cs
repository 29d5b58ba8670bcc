/*
 * Helpers that attach delegates to a Unity EventTrigger by adding an entry for one event type,
 * adapting handlers that expect a specific BaseEventData subtype.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SelneTia.JalraTo.Core.Extensions.UnityEventSystems
{
    public static class UnityEventSystemsExtensions
    {
        public static void BindToEventTrigger<T>(this EventTrigger trigger, EventTriggerType type, Action<T> action) where T : BaseEventData
        {
            var entry = new EventTrigger.Entry { eventID = type, callback = new EventTrigger.TriggerEvent() };
            // The event data is cast with as, so when the raised data is not a T the action
            // receives null and no exception is thrown.
            entry.callback.AddListener(_data => action(_data as T));
            // Each call appends a separate entry, so binding the same type twice fires both
            // actions.
            trigger.triggers.Add(entry);
        }
        
        public static void BindToEventTrigger(this EventTrigger trigger, EventTriggerType type, Action<BaseEventData> action)
        {
            var entry = new EventTrigger.Entry { eventID = type, callback = new EventTrigger.TriggerEvent() };
            entry.callback.AddListener(_data => action(_data));
            trigger.triggers.Add(entry);
        }
        
        public static Action<BaseEventData> CreateHandlerProxy<T>(this EventTrigger trigger, Action<T> handler) where T : BaseEventData
        {
            return _data => handler(_data as T);
        }
    }
}
