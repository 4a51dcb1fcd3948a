/*
 * Routes EventArgs by type. Listeners are added and removed per type, and Send dispatches an
 * event, optionally buffered. A parameterless Update is declared beside the buffered Send
 * overload.
 */
using System;

namespace Fenratro.Events
{
    public interface IEventRouter
    {
        void AddListener<T>(IEventListener<T> listener) where T : EventArgs;

        void RemoveListener<T>(IEventListener<T> listener) where T : EventArgs;

        void Send<T>(T e) where T : EventArgs;

        void Send<T>(T e, bool buffered) where T : EventArgs;

        void Update();
    }
}
