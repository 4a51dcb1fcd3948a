/*
 * Holds one value and calls ValueChanged with it on every assignment, even when the new value
 * equals the old one.
 */
using System;
using Fenratro.Utility;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    public class EventBasedValue<T>
    {
        public Action<T> ValueChanged;
        private T _value;
        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                ValueChanged?.Invoke(value);
            }
        }
    }
}
