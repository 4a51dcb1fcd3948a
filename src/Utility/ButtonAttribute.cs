using System;

namespace Fenratro.Utility
{
    /// <summary>
    /// 在 Inspector 上為方法顯示一個按鈕 (編輯器用)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ButtonAttribute : Attribute
    {
    }
}
