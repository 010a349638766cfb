// Replacement for StrangeIoC's event dispatcher: listeners keyed by event (any object, usually an enum value or a string).
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEvent
    {
        object type { get; set; }
        object target { get; set; }
        object data { get; set; }
    }

    public interface IEventDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
        void AddListener(object evt, Action callback);
        void AddListener(object evt, Action<IEvent> callback);
        void RemoveListener(object evt, Action callback);
        void RemoveListener(object evt, Action<IEvent> callback);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class DispatchedEvent : IEvent
    {
        public object type { get; set; }
        public object target { get; set; }
        public object data { get; set; }
    }

    public class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();

        // The context's command binder hears every event dispatched here.
        internal CommandBinder commandBinder;

        public void Dispatch(object eventType)
        {
            Dispatch(eventType, null);
        }

        public void Dispatch(object eventType, object data)
        {
            // Both arguments are always wrapped in a new event here. StrangeIoC's dispatcher
            // instead hands an IEvent passed as eventType or as data to listeners as it is.
            IEvent evt = new DispatchedEvent { type = eventType, target = this, data = data };
            if (commandBinder != null)
            {
                commandBinder.ReactTo(evt);
            }
            List<Delegate> list;
            // A null eventType makes this lookup throw ArgumentNullException, after the command
            // binder has already run. StrangeIoC rejects a null event before anything runs, with
            // its own exception.
            if (!listeners.TryGetValue(eventType, out list))
            {
                return;
            }
            // A snapshot, so listeners added or removed by a callback do not disturb this dispatch;
            // one removed meanwhile is not called.
            foreach (Delegate callback in list.ToArray())
            {
                if (!list.Contains(callback))
                {
                    continue;
                }
                if (callback is Action action)
                {
                    action();
                }
                else
                {
                    ((Action<IEvent>)callback)(evt);
                }
            }
        }

        public void AddListener(object evt, Action callback)
        {
            Add(evt, callback);
        }

        public void AddListener(object evt, Action<IEvent> callback)
        {
            Add(evt, callback);
        }

        public void RemoveListener(object evt, Action callback)
        {
            Remove(evt, callback);
        }

        public void RemoveListener(object evt, Action<IEvent> callback)
        {
            Remove(evt, callback);
        }

        private void Add(object evt, Delegate callback)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(evt, out list))
            {
                list = new List<Delegate>();
                listeners[evt] = list;
            }
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        private void Remove(object evt, Delegate callback)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(evt, out list))
            {
                list.Remove(callback);
            }
        }
    }
}
