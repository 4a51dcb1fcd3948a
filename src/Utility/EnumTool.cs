/*
 * Wraps EnumsNET's Enums.GetValues so callers get an enum's members as a read-only list.
 */
using System;
using System.Collections.Generic;
using EnumsNET;

namespace Fenratro.Utility
{
    public static class EnumTool
    {
        /// <summary>
        /// 列舉的所有成員, 依宣告順序
        /// </summary>
        public static IReadOnlyList<T> GetValues<T>() where T : struct, Enum => Enums.GetValues<T>();
    }
}
