/*
 * An EnumArray of observable values. It raises PropertyChanged, named after the enum member, when
 * a slot is assigned and when the value held in a slot reports a change of its own.
 */
using System;
using System.ComponentModel;

namespace Fenratro.Utility
{
    public class NotifyPropertyChangedEnumArray<TEnum, TValue> : EnumArray<TEnum, TValue>, INotifyPropertyChanged
        where TEnum : struct, IComparable, IFormattable, IConvertible
        where TValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public override TValue this[int index]
        {
            get => base[index];
            set
            {
                // Unhooks the old value before storing the new one, so a value taken out of the
                // slot stops raising changes for this array.
                TValue old = base[index];
                if (old != null)
                    old.PropertyChanged -= OnItemPropertyChanged;
                base[index] = value;
                if (value != null)
                    value.PropertyChanged += OnItemPropertyChanged;
                // Raised on every assignment, even when the same value is stored again.
                OnPropertyChanged(indexToEnumMapping[index].ToString());
            }
        }

        public override TValue this[TEnum key]
        {
            get => base[key];
            // Goes through the index setter so the handler bookkeeping and the event stay in one
            // place; the key's integer value minus baseIndex picks its entry in
            // enumToIndexMapping.
            set => this[enumToIndexMapping[Convert.ToInt32(key) - baseIndex]] = value;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Finds the slot by reference; if one object sits in several slots, only the first
            // slot's member name is raised.
            for (int i = 0; i < Count; i++)
            {
                if (ReferenceEquals(base[i], sender))
                {
                    OnPropertyChanged(indexToEnumMapping[i].ToString());
                    return;
                }
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
