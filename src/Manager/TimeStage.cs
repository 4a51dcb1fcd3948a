/*
 * Time stage switch targets with labels. None = 0 means no switch, followed by the begin, forced,
 * free and end stages numbered 1 to 4.
 */
using System.ComponentModel;

namespace Fenratro.Manager
{
    public enum TimeStage
    {
        [DisplayName("不切換階段")]
        None = 0,

        [DisplayName("開始事件")]
        Begin = 1,

        [DisplayName("強制事件")]
        Force = 2,

        [DisplayName("自由回合")]
        Free = 3,

        [DisplayName("結束")]
        End = 4
    }
}
