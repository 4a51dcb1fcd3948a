/*
 * Battle end conditions numbered 0 to 5: an immediate win, a faction wiped out, a turn count
 * reached, a target killed, or a character or faction reaching a target point.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum WinLoseOption
    {
        [DisplayName("沒有條件直接獲勝")] None = 0,
        [DisplayName("陣營全滅")] FactionDefeat = 1,
        [DisplayName("到達回合數")] Turn = 2,
        [DisplayName("目標死亡")] TargetDestroy = 3,
        [DisplayName("角色到達目標點")] CharacterExit = 4,
        [DisplayName("陣營到達目標點")] FactionExit = 5
    }
}
