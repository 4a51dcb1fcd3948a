/*
 * An EnumArray that raises ItemChanged with the member and the new value each time a slot is
 * assigned, whether by member or by position.
 */
using System;

namespace Fenratro.Utility
{
    public class EventBasedEnumArray<TEnum, TValue> : EnumArray<TEnum, TValue>
        where TEnum : struct, IComparable, IFormattable, IConvertible
    {
        public event Action<TEnum, TValue> ItemChanged;

        public override TValue this[int index]
        {
            get => base[index];
            set
            {
                base[index] = value;
                ItemChanged?.Invoke(indexToEnumMapping[index], value);
            }
        }

        public override TValue this[TEnum key]
        {
            get => base[key];
            set
            {
                base[key] = value;
                ItemChanged?.Invoke(key, value);
            }
        }
    }
}
