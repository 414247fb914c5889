using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Run-wide state: the string-keyed event bus and the flags that hold for one run of the app.
/// </summary>
public static class Reg
{
    public static bool IsFirstEnterHomePage = true;
    public static bool isHintNotifyHandled;
    public static bool isNewChapterNotifyHandled;
    public static bool isUnlimitedEnergyNotifyHandled;
    public static bool isClueNotifyHandled;
    public static bool isNewModePlayFirstFail;

    /// <summary>
    /// Listeners are kept per event type in the order they were added. A listener is called only
    /// for events of the type it takes, e.g. one taking AppEvent&lt;string&gt; is skipped for a plain
    /// AppEvent.
    /// </summary>
    public static class EventDispatcher
    {
        private class Listener
        {
            public Delegate original;
            public Action<AppEvent> call;
        }

        private static Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

        public static void AddEventListener<T>(string type, Action<T> listener) where T : AppEvent
        {
            if (!listeners.TryGetValue(type, out var list))
            {
                list = new List<Listener>();
                listeners.Add(type, list);
            }
            list.Add(new Listener
            {
                original = listener,
                call = evt =>
                {
                    if (evt is T typed)
                    {
                        listener(typed);
                    }
                }
            });
        }

        public static void RemoveEventListener<T>(string type, Action<T> listener) where T : AppEvent
        {
            if (listeners.TryGetValue(type, out var list))
            {
                int index = list.FindIndex(l => l.original.Equals(listener));
                if (index >= 0)
                {
                    list.RemoveAt(index);
                }
            }
        }

        public static void DispatchEvent(string type)
        {
            DispatchEvent(new AppEvent(type));
        }

        public static void DispatchEventWith<T>(string type, T data)
        {
            DispatchEvent(new AppEvent<T>(type, data));
        }

        public static void DispatchEvent(AppEvent evt)
        {
            if (!listeners.TryGetValue(evt.type, out var list))
            {
                return;
            }
            // A copy, so listeners may add or remove listeners while the event is delivered.
            foreach (var listener in list.ToList())
            {
                listener.call(evt);
            }
        }
    }
}
