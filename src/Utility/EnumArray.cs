/*
 * Stores one value per member of an enum in a pooled array, addressed either by the member or by
 * its position in the member list. A static constructor, run once per enum and value type pair,
 * builds a table from each enum value minus the smallest value to the member's position, and also
 * the reverse list of members. Lookups by enum go through that table. The copy constructor and
 * Clone copy the first count slots, and the finalizer returns the array to the shared pool.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using EnumsNET;
using EnumsNET.NonGeneric;
using UnityEngine;

namespace Fenratro.Utility
{
    public class EnumArray<TEnum, TValue> : IEnumerable<KeyValuePair<TEnum, TValue>>,
        IEnumerable, ICloneable
        where TEnum : struct, IComparable, IFormattable, IConvertible
    {
        protected static readonly Int32[] enumToIndexMapping;
        protected static readonly TEnum[] indexToEnumMapping;
        protected static readonly Int32 baseIndex;
        protected static readonly Int32 count;
        private readonly TValue[] array;

        static EnumArray()
        {
            // The table spans the whole numeric range, so sparse enums leave unused slots: for
            // values A = 2, B = 5, C = 6 listed in that order, baseIndex is 2, the table has 5
            // entries, and entries 0, 3 and 4 hold positions 0, 1 and 2.
            enumToIndexMapping = new Int32[EnumCacheFor<TEnum>.MaxValue - EnumCacheFor<TEnum>.MinValue + 1];
            indexToEnumMapping = new TEnum[EnumCacheFor<TEnum>.Members.Count];

            baseIndex = EnumCacheFor<TEnum>.MinValue;
            count = EnumCacheFor<TEnum>.Members.Count;

            IReadOnlyList<EnumCacheFor<TEnum>.Member> members = EnumCacheFor<TEnum>.Members;
            for (Int32 i = 0; i < members.Count; i++)
            {
                Int32 enumIndex = (NonGenericEnums.ToInt32(typeof(TEnum), members[i].value) - baseIndex);
                enumToIndexMapping[enumIndex] = i;
                indexToEnumMapping[i] = members[i].value;
            }
        }

        public Int32 Count => count;

        public virtual TValue this[Int32 index]
        {
            get
            {
                if (index > count)
                    return array[0];
                return array[index];
            }
            set => array[index] = value;
        }

        public virtual TValue this[TEnum index]
        {
            get
            {
                Int32 result = NonGenericEnums.ToInt32(typeof(TEnum), index);
                result = enumToIndexMapping[result - baseIndex];
                return array[result];
            }
            set => array[enumToIndexMapping[NonGenericEnums.ToInt32(typeof(TEnum), index) - baseIndex]] = value;
        }

        public EnumArray()
        {
            // Rent returns an array of at least count elements; only the first count are used.
            array = ArrayPool<TValue>.Shared.Rent(count);
        }

        public EnumArray(EnumArray<TEnum, TValue> obj)
        {
            array = ArrayPool<TValue>.Shared.Rent(count);
            
            if (obj != null)
            {
                for (Int32 i = 0; i < count; i++)
                {
                    array[i] = obj[i];
                }
            }
        }

        ~EnumArray()
        {
            ArrayPool<TValue>.Shared.Return(array, true);
        }

        public object Clone()
        {
            EnumArray<TEnum, TValue> clone = new EnumArray<TEnum, TValue>();
            
            for(Int32 i = 0; i < count; i++)
            {
                clone.array[i] = array[i];
            }

            return clone;
        }

        //==============================================================
        // Iterators
        //--------------------------------------------------------------

        public IEnumerator<KeyValuePair<TEnum, TValue>> GetEnumerator()
        {
            IReadOnlyList<EnumCacheFor<TEnum>.Member> members = EnumCacheFor<TEnum>.Members;
            for (Int32 i = 0; i < members.Count; i++)
            {
                // Pairs come out in member-list order, and each value is read through the enum
                // indexer.
                yield return new KeyValuePair<TEnum, TValue>(members[i].value, this[members[i].value]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Clear()
        {
            for (Int32 i = 0; i < count; i++)
            {
                this[i] = default;
            }
        }

        public void Add(TEnum key, TValue value)
        {
            this[key] = value;
        }

        public void Remove(TEnum key)
        {
            // Removing only resets the slot to default; Count stays equal to the member count.
            this[key] = default;
        }
    }
}
