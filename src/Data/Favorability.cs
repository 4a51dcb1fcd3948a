using FileHelpers;

namespace Fenratro.Data
{
    /// <summary>
    /// 好感度稱號/描述
    /// </summary>
    public class Favorability : Item
    {
        /// <summary>
        /// 描述
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("描述")]
        public string Description;
    }
}
