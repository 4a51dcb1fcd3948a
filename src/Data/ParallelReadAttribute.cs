using System;

namespace Fenratro.Data
{
    /// <summary>
    /// 使用多緒讀取
    /// <para>目前使用在讀取設定檔使用</para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class ParallelReadAttribute : Attribute
    { }

}
