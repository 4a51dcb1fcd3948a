/*
 * Two enums with DisplayName labels. The first lists actions offered from the nurturance screens,
 * such as opening a UI, paging back and forward, advancing a stage, skills, mantras and
 * recreation, numbered 0 to 10 without gaps. The second lists the kinds of reward: upgradable
 * property, character property or money.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum NurturanceFunction
    {
        [DisplayName("開啟介面")] OpenUI = 0,

        [DisplayName("養成(基本功，打工)")] DoNurturance = 1,

        [DisplayName("返回")] Back = 2,
        [DisplayName("近入")] Enter = 3,
        [DisplayName("跳到上頁")] Previous = 4,
        [DisplayName("跳到下頁")] Next = 5,

        [DisplayName("推進階段")] EnterRound = 6,

        [DisplayName("技能")] Skill = 7,
        [DisplayName("心法")] Mantra = 8,
        [DisplayName("交友")] Firend = 9,
        
        [DisplayName("遊藝(娛樂)")] Recreation = 10,
    }
    public enum NurturanceRewardType
    {
        [DisplayName("升級屬性")] UpgradableProperty = 0,

        [DisplayName("戰鬥屬性")] CharacterProperty = 1,

        [DisplayName("增加金錢")] Money = 2,
    }

}
