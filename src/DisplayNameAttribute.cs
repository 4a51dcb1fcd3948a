/*
 * An attribute holding one display name. It can be applied to any kind of target, once per target.
 */
using System;

namespace Fenratro
{
    /// <summary>
    /// 顯示名稱 (可用於類別、欄位、屬性及列舉成員)
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class DisplayNameAttribute : Attribute
    {
        public string Name { get; }

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
