/*
 * Reflects over T's public methods once per T, on first use. Methods holds every Apply overload
 * taking one argument, and NamedMethods maps each method name to the first MethodInfo found with
 * that name, so overloads share one entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fenratro.Utility
{
	internal static class GenericMethodCacheFor<T> where T : class
	{
		/// <summary>
		/// 宣稱 T 型態的 Method ? 修口 class
		/// 提供 動態 Method 呼叫
		/// </summary>
		internal static readonly MethodInfo[] Methods =
			typeof(T).GetMethods().Where(x => x.Name == "Apply" && x.GetParameters().Length == 1).ToArray();

        /// <summary>
        /// 宣稱 T 型態的 Method ? 修口 class
        /// 提供 動態 Method 呼叫
        /// </summary>
        internal static readonly Dictionary<string, MethodInfo> NamedMethods =
            typeof(T).GetMethods().GroupBy(method => method.Name).ToDictionary(group => group.Key, group => group.First());
    }
}
