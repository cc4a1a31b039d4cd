// Our replacement of the FairyGUI library (events): EventListener, EventContext, InputEvent, callbacks.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    public class InputEvent
    {
        public float x, y;
    }

    public class EventContext
    {
        public object sender { get; internal set; }
        public object data;
        public InputEvent inputEvent { get; internal set; }
    }

    // A list of callbacks of one event type on one owner (a GObject, a Controller...).
    public class EventListener
    {
        readonly List<Delegate> calls = new List<Delegate>();
        public object owner { get; }
        public string type { get; }

        public EventListener(object owner, string type) { this.owner = owner; this.type = type; }

        // Adding a callback that is already there moves it to the end: it is called once.
        public void Add(EventCallback0 callback) { calls.Remove(callback); calls.Add(callback); }
        // `delegate { ... }` fits both kinds of callback; it is taken as an EventCallback1.
        [OverloadResolutionPriority(1)]
        public void Add(EventCallback1 callback) { calls.Remove(callback); calls.Add(callback); }
        public void Remove(EventCallback0 callback) { calls.Remove(callback); }
        public void Remove(EventCallback1 callback) { calls.Remove(callback); }
        public void Set(EventCallback0 callback) { calls.Clear(); if (callback != null) calls.Add(callback); }
        [OverloadResolutionPriority(1)]
        public void Set(EventCallback1 callback) { calls.Clear(); if (callback != null) calls.Add(callback); }
        public void Clear() { calls.Clear(); }

        // Fires the event on its owner only.
        public void Call(object data = null) { Invoke(NewContext(data)); }

        EventContext NewContext(object data)
        {
            var context = new EventContext { sender = owner, data = data, inputEvent = new InputEvent() };
            if (owner is GObject g)
            {
                Vector2 p = g.LocalToGlobal(new Vector2(g.width / 2, g.height / 2));
                context.inputEvent.x = p.x;
                context.inputEvent.y = p.y;
            }
            return context;
        }

        void Invoke(EventContext context)
        {
            (owner as GObject)?.OnEvent(type);
            InvokeCallbacks(context);
        }

        internal void InvokeCallbacks(EventContext context)
        {
            // Callbacks run in the order they were added, of either kind; FairyGUI calls every
            // EventCallback1 before the EventCallback0 ones.
            foreach (Delegate d in calls.ToArray())
            {
                if (d is EventCallback0 c0) c0();
                else ((EventCallback1)d)(context);
            }
        }
    }
}
