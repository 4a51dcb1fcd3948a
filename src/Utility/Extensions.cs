/*
 * Extension methods the game calls on types and resource providers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Fenratro.Resource;
using UnityEngine;

namespace Fenratro.Utility
{
    public static class Extensions
    {
        #region Type
        /// <summary>
        /// With inherit true (the default), IsDefined also searches base classes for attributes
        /// whose usage allows inheritance.
        /// </summary>
        public static bool HasAttribute<T>(this Type type, bool inherit = true) where T : Attribute
            => type.IsDefined(typeof(T), inherit);

        /// <summary>
        /// 自身與所有父類別, 由子至父
        /// </summary>
        public static IEnumerable<Type> GetInheritTypes(this Type type)
        {
            // Follows BaseType until it is null, so a class ends with System.Object, while an
            // interface type yields only itself.
            for (Type t = type; t != null; t = t.BaseType)
                yield return t;
        }
        #endregion

        #region Object
        /// <summary>
        /// 複製序列化欄位 (public 或 [SerializeField]) 到同型別的目標上, 不含 Unity 本身的欄位
        /// </summary>
        public static void CopyMemberTo<T>(this T source, T target) where T : class
        {
            // DeclaredOnly, together with the walk up the hierarchy, reads each class's own fields
            // once, including private fields of base classes that GetFields on the derived type
            // would not return.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Stops at object or at the first class in the UnityEngine namespace, so fields of
            // MonoBehaviour, Component and Object are left alone.
            for (Type t = source.GetType(); t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    // Readonly fields are skipped, and each copy is a plain field assignment, so
                    // source and target share any reference-type value.
                    if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        field.SetValue(target, field.GetValue(source));
                }
            }
        }
        #endregion

        #region GameObject
        /// <summary>
        /// 複製一份 (Object.Instantiate)
        /// </summary>
        public static T Instantiate<T>(T original) where T : UnityEngine.Object => UnityEngine.Object.Instantiate(original);
        #endregion

        #region Resource
        public static string LoadString(this IResourceProvider resource, string path)
        {
            byte[] bytes = resource.LoadBytes(path);
            // Null bytes give null, not an empty string.
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }
        #endregion
    }
}
