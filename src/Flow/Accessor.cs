/*
 * Wraps one readable and writable slot behind a common Value and Type pair, so that callers can
 * get or set it without knowing where it lives. Each subclass backs the slot with a different
 * source: a reflected property, a reflected field, a list element, an EnumArray element, a
 * dictionary entry, or a value the accessor holds itself. The object to read from is kept in
 * parent. SetParent can later point the same accessor at another instance; the collection
 * accessors also replace their typed reference when it does.
 */
using Fenratro.Features;
using Fenratro.Utility;
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class Accessor
    {
        /// <summary>
        /// The instance that the reflection-based subclasses read and write. The collection
        /// accessors pass null here at construction, so this holds nothing until SetParent is
        /// called.
        /// </summary>
        protected object parent;

        public abstract object Value { get; set; }

        public abstract Type Type { get; }

        public Accessor(object obj)
        {
            this.parent = obj;
        }
        
        /// <summary>
        /// Rebinds the accessor to another object of the same shape, keeping the member, index or
        /// key it was built with.
        /// </summary>
        public virtual void SetParent(object obj) => parent = obj;
    }

    public class PropertyAccessor : Accessor
    {
        PropertyInfo propInfo;

        public override Type Type => propInfo.PropertyType;

        public override object Value
        {
            get
            {
                return propInfo.GetValue(parent, null);
            }
            set
            {
                // GetSetMethod() with no arguments returns only a public set accessor, so writes
                // to read-only or non-public-setter properties are silently dropped instead of
                // throwing.
                if (propInfo.GetSetMethod() == null) return;
                propInfo.SetValue(parent, value, null);
            }
        }

        public PropertyAccessor(object obj, PropertyInfo propInfo) : base(obj)
        {
            this.propInfo = propInfo;
        }
    }

    public class FieldAccessor : Accessor
    {
        FieldInfo fieldInfo;

        public override Type Type => fieldInfo.FieldType;

        public override object Value
        {
            get
            {
                return fieldInfo.GetValue(parent);
            }
            set
            {
                // Unlike PropertyAccessor there is no guard here, so a value of the wrong type
                // makes FieldInfo.SetValue throw.
                fieldInfo.SetValue(parent, value);
            }
        }


        public FieldAccessor(object obj, FieldInfo fieldInfo) : base(obj)
        {
            this.fieldInfo = fieldInfo;
        }
    }

    public class ListItemAccessor : Accessor
    {
        IList list;

        public int Index { get; set; }

        public override Type Type
        {
            get
            {
                // The element type is taken from the list's first generic argument, so this works
                // for a generic list type, e.g. List<int> yields int.
                var argTypes = list.GetType().GetGenericArguments();
                return argTypes[0];
            }
        }

        public override object Value
        {
            get
            {
                return list[Index];
            }
            set
            {
                list[Index] = value;
            }
        }

        /// <summary>
        /// The base parent starts as null; only the list reference is used for reads and writes
        /// until SetParent replaces both.
        /// </summary>
        public ListItemAccessor(IList list, int index) : base(null)
        {
            this.list = list;
            this.Index = index;
        }

        public override void SetParent(object obj)
        {
            // The `as` cast yields null for any object that is not an IList, which leaves the
            // accessor with no list to read.
            list = obj as IList;
            base.SetParent(obj);
        }
    }

    public class EnumArrayItemAccessor<TEnum, TValue> : Accessor
        where TEnum : struct,
          IConvertible,
          IComparable,
          IFormattable
    {
        EnumArray<TEnum, TValue> array;

        public TEnum Index { get; set; }

        public override Type Type => typeof(TValue);

        public override object Value
        {
            get => array[Index];
            // The cast to TValue throws InvalidCastException when the value is not of that type.
            set => array[Index] = (TValue)value;
        }

        /// <summary>
        /// Unlike the list and dictionary accessors, the array itself is also passed on as the base
        /// parent.
        /// </summary>
        public EnumArrayItemAccessor(EnumArray<TEnum, TValue> array, TEnum index) : base(array)
        {
            this.array = array;
            this.Index = index;
        }

        public override void SetParent(object obj)
        {
            array = obj as EnumArray<TEnum, TValue>;
            base.SetParent(obj);
        }
    }

    public class DictionaryItemAccessor : Accessor
    {
        IDictionary dict;

        /// <summary>
        /// The dictionary key, as an untyped object so that any key type fits.
        /// </summary>
        public object Index { get; set; }

        public override Type Type
        {
            get
            {
                // The second generic argument is the value type, e.g. Dictionary<string, int>
                // yields int.
                var argTypes = dict.GetType().GetGenericArguments();
                return argTypes[1];
            }
        }

        public override object Value
        {
            get
            {
                return dict[Index];
            }
            set
            {
                dict[Index] = value;
            }
        }

        public DictionaryItemAccessor(IDictionary dict, object index) : base(null)
        {
            this.dict = dict;
            this.Index = index;
        }

        public override void SetParent(object obj)
        {
            dict = obj as IDictionary;
            base.SetParent(obj);
        }
    }

    public class VirtualAccessor : Accessor
    {
        object storedValue = null;
        Type type;

        /// <summary>
        /// Seeds a default by type: the first value reported by Enum.GetValues for enums, a zero
        /// converted to the type for numbers, Vector3.zero for Vector3, and null for everything
        /// else.
        /// </summary>
        public VirtualAccessor(Type type) : base(null)
        {
            this.type = type;
            // The enum test must come before IsNumberic, because Type.GetTypeCode reports an
            // enum's underlying integer code and would send enums down the numeric branch.
            if (type.IsEnum)
            {
                var enums = Enum.GetValues(type);
                storedValue = enums.GetValue(0);
            }
            else if (IsNumberic(type))
            {
                storedValue = Convert.ChangeType(0, type);
            }
            else if(type == typeof(Vector3))
            {
                storedValue = Vector3.zero;
            }
            
        }

        /// <summary>
        /// Only the integer, floating-point and decimal type codes count; Boolean and Char do not.
        /// </summary>
        bool IsNumberic(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
            }
            return false;
        }

        public override object Value
        {
            get => storedValue;
            // Any object is accepted; nothing checks it against the declared type.
            set => storedValue = value;
        }

        public override Type Type => type;
    }
}
