/*
 * Effect kinds an item can apply, labelled for display and numbered 0 to 7 without gaps: property
 * upgrades, battle stats, favour, talent, battle buffs, HP and MP recovery, and random buff
 * clearing.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum PropsEffectType
    {
        [DisplayName("養成升級屬性")] UpgradableProperty = 0,

        [DisplayName("戰鬥屬性")] BattleProperty = 1,

        [DisplayName("好感提升")] Favorable = 2,

        [DisplayName("天賦增減")] Talent = 3,

        [DisplayName("戰鬥狀態增減")] BattleBuffer = 4,

        [DisplayName("回復氣血")] Hp = 5,

        [DisplayName("回復真氣")] Mp = 6,
        
        [DisplayName("隨機清除戰鬥狀態")] BattleClearBuffer = 7,
    }
}
