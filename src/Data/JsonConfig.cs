using System;

namespace Fenratro.Data
{
    /// <summary>
    /// 資料表由 Config/類別名稱.json 讀取, 而非 TextFiles 的 txt
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class JsonConfig : Attribute
    {
    }
}
