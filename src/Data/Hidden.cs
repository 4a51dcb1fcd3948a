using System;

namespace Fenratro.Data
{
    /// <summary>
    /// 不是資料表的 Item 類別, DataManager 不讀取
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class Hidden : Attribute
    {
    }
}
