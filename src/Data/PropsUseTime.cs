/*
 * When an item may be used: never (0), any time, in peacetime or in battle.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum PropsUseTime
    {
        [DisplayName("不可使用")] Unavailable = 0,

        [DisplayName("隨時(皆可使用)")] AnyTime = 1,

        [DisplayName("平時")] Peace = 2,

        [DisplayName("戰鬥")] Battle = 3,
    }
}
