/*
 * Equipped skill slots numbered 0 to 3, with None = -1, so a non-negative value marks an equipped
 * slot.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum SkillColumn
    {
        [DisplayName("沒有裝備的技能")] None = -1,

        [DisplayName("裝備的技能一")] Skill01 = 0,

        [DisplayName("裝備的技能二")] Skill02 = 1,

        [DisplayName("裝備的技能三")] Skill03 = 2,

        [DisplayName("裝備的技能四")] Skill04 = 3
    }
}
