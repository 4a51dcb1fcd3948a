/*
 * Reflects over T's public properties once per T. Properties lists them all, and NamedProperties maps
 * each property name to its PropertyInfo, which requires those names to be unique because
 * ToDictionary throws on a repeat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fenratro.Utility
{
    internal static class GenericPropertyCacheFor<T> where T : class
    {
        /// <summary>
        /// 宣稱 T 型態的 Property ? 修口 class
        /// 提供 動態 Property 存取
        /// </summary>
        internal static readonly PropertyInfo[] Properties =
            typeof(T).GetProperties().ToArray();

        /// <summary>
        /// 宣稱 T 型態的 Property ? 修口 class
        /// 提供 動態 Property 存取
        /// </summary>
        internal static readonly Dictionary<string, PropertyInfo> NamedProperties =
            typeof(T).GetProperties().ToDictionary(prop => prop.Name);
    }
}
