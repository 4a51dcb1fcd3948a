/*
 * Quest classes with DisplayName labels. None = 0 and Main = 1 come first, then side-quest kinds
 * numbered 2 to 7 whose labels share a common prefix.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum QuestType
    {
        [DisplayName("無")] None = 0,
        [DisplayName("主線")] Main = 1,

        [DisplayName("支線: 社交任務")] Community = 2,

        [DisplayName("支線: 師長任務")] Teacher = 3,

        [DisplayName("支線: 日常任務")] EveryDay = 4,

        [DisplayName("支線: 緊急委託")] Emergency = 5,

        [DisplayName("支線: 打工事件")] Working = 6,

        [DisplayName("支線: 邀約事件")] Invitation = 7,
    }
}
