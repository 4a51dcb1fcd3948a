/*
 * Reads or writes a property or field of the object given by objectNode, using the member resolved
 * by ObjectMemberNode. Reads fall back to default(T); writes log their exceptions.
 */
using System;
using System.Reflection;
using Fenratro.Data;

namespace Fenratro.Flow
{
    /// <summary> 內部使用/PropertyNode </summary>
    [Description("內部使用/PropertyNode")]
    [GenericTypeConstraint(TypeConstraint.All)]
    public class ObjectPropertyNode<T> : ObjectMemberNode<T>, IInput
    {
        public override T GetValue()
        {
            // objectNode must be set; only its result may be null.
            object obj = objectNode.GetValue();
            if (obj == null || memberInfo == null)
                return default;

            var prop = memberInfo as PropertyInfo;

            object value;
            try
            {
                // A member that is not a PropertyInfo makes prop null, and the resulting exception
                // lands in the catch like a throwing getter.
                value = prop.GetValue(obj, null);
            }
            catch (Exception e)
            {
                value = default(T);
            }

            // Unboxing needs T to match the property's exact type: an int property read as float
            // throws here, outside the catch.
            return (T)value;
        }

        public void SetValue(object value)
        {
            object obj = objectNode.GetValue();
            if (obj == null || memberInfo == null)
                return;

            var prop = memberInfo as PropertyInfo;

            try
            {
                // Failures are logged and swallowed, so the caller cannot tell whether the write
                // happened.
                prop.SetValue(obj, value, null);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    /// <summary> 內部使用/FieldNode </summary>
    [GenericTypeConstraint(TypeConstraint.All)]
    [Description("內部使用/FieldNode")]
    public class ObjectFieldNode<T> : ObjectMemberNode<T>, IInput
    {
        public override T GetValue()
        {
            object obj = objectNode.GetValue();
            if (obj == null || memberInfo == null)
                return default;

            var filed = memberInfo as FieldInfo;
            object value;

            try
            {
                // As with the property read, a wrong member kind or a throwing access yields
                // default(T), for example 0 for int.
                value = filed.GetValue(obj);
            }
            catch (Exception e)
            {
                value = default(T);
            }

            return (T)value;
        }

        public void SetValue(object value)
        {
            object obj = objectNode.GetValue();
            if (obj == null || memberInfo == null)
                return;

            var filed = memberInfo as FieldInfo;
            try
            {
                filed.SetValue(obj, value);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
