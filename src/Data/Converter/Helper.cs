/*
 * Extension helpers shared by the converters: List<T> used as a stack, plus the reflection rules
 * that decide which members take part in text serialization and in what order. ActionListener and
 * OutputNodeConvert both depend on GetSerializableMembers producing the same sequence, because
 * values are matched to members by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fenratro.Flow;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;
namespace Fenratro.Data.Converter
{
    static class Helper
    {
        /// <summary>
        /// Returns default instead of throwing on an empty list; ActionListener relies on this to
        /// detect the outermost action.
        /// </summary>
        public static T Peek<T>(this List<T> list)
        {
            if (list.Count == 0) return default;
            return list[list.Count - 1];
        }

        public static void Push<T>(this List<T> list, T item)
        {
            list.Add(item);
        }

        /// <summary>
        /// Also returns default on an empty list, removing nothing.
        /// </summary>
        public static T Pop<T>(this List<T> list)
        {
            if (list.Count == 0) return default;
            var result = list.Peek();
            list.RemoveAt(list.Count - 1);
            return result;
        }

        public static IEnumerable<MemberInfo> GetSerializableMembers(this Type type)
        {
            // DeclaredOnly lists each member only under its declaring type, so walking the
            // inheritance chain yields no duplicates.
            var flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField | BindingFlags.SetProperty;


            // Members come grouped per type in the reversed order of GetInheritTypes. Changing
            // this order changes which value fills which member in existing text.
            var inheritTypes = type.GetInheritTypes().Reverse();
            // For OutputNode types, members named x and y are excluded, along with anything marked
            // JsonIgnore or rejected by CheckMemberInfo. The query is deferred, so it runs again
            // on each enumeration.
            var members =
                from t in inheritTypes
                from m in
                (from m in t.GetMembers(flags)
                 let attrs = m.GetCustomAttributes(typeof(JsonIgnoreAttribute), true)
                 where (!typeof(OutputNode).IsAssignableFrom(type)
                     || (m.Name != "x" && m.Name != "y"))
                 where attrs.Length == 0
                 where CheckMemberInfo(m)
                 select m)
                select m;
            return members;
        }

        /// <summary>
        /// 檢查是否可以被序列化
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private static bool CheckMemberInfo(MemberInfo member)
        {
            var attrs = member.GetCustomAttributes(typeof(JsonIgnoreAttribute), true);

            // Named members of ObjectEventNode and of the closed type ObjectMemberNode<bool> are
            // excluded by name.
            if (member.DeclaringType == typeof(ObjectEventNode))
            {
                //此狀況底下不需要此欄位，因為都是屬於缺陷欄位(設計時遺留的)
                if (member.Name == "objectListNode")
                {
                    return false;
                }
            }

            if (member.DeclaringType == typeof(ObjectMemberNode<bool>))
            {
                if (member.Name == "objectNode" || member.Name == "typeName" || member.Name == "memberName")
                {
                    return false;
                }
            }

            // fields are only serialized if they are public
            if (member.MemberType == MemberTypes.Field)
            {
                // Any public field is accepted.
                var field = member as FieldInfo;
                return field.IsPublic;
            }

            // properties are only serialized if they have both a Getter and Setter and if they are public
            if (member.MemberType == MemberTypes.Property)
            {
                // A property needs a public setter; indexers are logged and rejected.
                var property = member as PropertyInfo;
                var setMethod = property.GetSetMethod();

                if (setMethod != null && setMethod.IsPublic == true)
                {
                    if (property.GetIndexParameters().Length > 0)
                    {
                        Debug.LogWarning($"{member.DeclaringType}.{member.Name} : Indexer is unsupported !!");
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsCurrentMemberIsOutputNode(this AccessorBase accessor)
        {
            Accessor current = accessor[accessor.CurrentIndex];

            if (typeof(OutputNode).IsAssignableFrom(current.Type))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for an OutputNode type, or for an IList whose element type is one. The element type
        /// comes from an array's element type or a generic list's first type argument; a
        /// non-generic list has none and gives false.
        /// </summary>
        public static bool IsOutputNode(this Type type)
        {
            //找元素型別
            if (typeof(IList).IsAssignableFrom(type))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();
                if (typeof(OutputNode).IsAssignableFrom(elementType) && elementType != null)
                {
                    return true;
                }
            }
            else if (typeof(OutputNode).IsAssignableFrom(type))
            {
                return true;
            }

            return false;
        }
    }
}
