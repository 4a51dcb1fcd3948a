/*
 * Per-character stat tables indexed by enum. One holds a PropertyValue per CharacterProperty; the
 * other holds a min–max ScopeValue per CharacterUpgradableProperty. Both fill every slot on
 * construction, so a freshly built table has no null entry. Both serialize through
 * EnumArrayFormatter with MessagePack.
 */
using Fenratro.Data.Converter;
using Fenratro.Utility;
using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    [MessagePackFormatter(typeof(EnumArrayFormatter<CharacterProperty, PropertyValue, CharacterPropertyData>))]
    public class CharacterPropertyData : NotifyPropertyChangedEnumArray<CharacterProperty, PropertyValue>
    {
        public CharacterPropertyData()
        {
            for (int i = 0; i < Count; ++i)
            {
                this[i] = new PropertyValue();
            }
        }

        /// <summary>
        /// A null table gives all zeros. Otherwise each base value is copied into a fresh
        /// PropertyValue whose attachments start at 0.
        /// </summary>
        public CharacterPropertyData(EnumArray<CharacterProperty, int> table)
        {
            if (table == null)
            {
                for (int i = 0; i < Count; ++i)
                {
                    this[i] = new PropertyValue();
                }
            }
            else
            {
                for (int i = 0; i < Count; ++i)
                {
                    this[i] = new PropertyValue(table[i]);
                }
            }
        }
    }

    [MessagePackFormatter(typeof(EnumArrayFormatter<CharacterUpgradableProperty, ScopeValue, CharacterGrowPropertyData>))]
    public class CharacterGrowPropertyData : NotifyPropertyChangedEnumArray<CharacterUpgradableProperty, ScopeValue>
    {
        public CharacterGrowPropertyData()
        {
            for (int i = 0; i < Count; ++i)
            {
                this[i] = new ScopeValue();
            }
        }

        public CharacterGrowPropertyData(EnumArray<CharacterUpgradableProperty, ScopeValue> table)
        {
            if (table == null)
            {
                for (int i = 0; i < Count; ++i)
                {
                    this[i] = new ScopeValue();
                }
            }
            else
            {
                for (int i = 0; i < Count; ++i)
                {
                    // Each range is cloned so the new table shares no ScopeValue objects with the
                    // source. Null entries become 0–0.
                    this[i] = table[i] == null ? new ScopeValue() : table[i].Clone();
                }
            }
        }
    }
}
