using FileHelpers;

namespace Fenratro.Data
{
    /// <summary>
    /// 煉藥藥方
    /// </summary>
    public class Alchemy : Item
    {
        /// <summary>
        /// 煉成物品編號
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("物品編號")]
        public string PropsId;
    }
}
