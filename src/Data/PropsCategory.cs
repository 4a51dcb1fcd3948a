/*
 * Fine-grained item categories, each with a DisplayName label. Every value is a three-digit code
 * whose hundreds digit is its group, as the group comments note, and those group numbers match the
 * values of PropsType. For example, Sword = 103 gives 103 / 100 = 1, which is Weapon, and Herb =
 * 502 gives 5, which is Medicine.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    /// <summary>
    /// Within a group, the last two digits count up from 01. Integer division by 100 yields the
    /// group and the remainder yields the position, so Throwing = 107 is group 1, item 7.
    /// </summary>
    public enum PropsCategory
    {
        ///武器(戰場)=1
        [DisplayName("拳套")] Fist = 101,
        [DisplayName("綁腿")] Leg = 102,
        [DisplayName("劍")] Sword = 103,
        [DisplayName("刀")] Blade = 104,
        [DisplayName("長柄")] Long = 105,
        [DisplayName("短柄")] Short = 106,
        [DisplayName("暗器")] Throwing = 107,
        [DisplayName("雙持")] DualWielding = 108,
        [DisplayName("特規")] Special = 109,

        ///防禦=2
        [DisplayName("防具")] Armor = 201,

        ///飾品=3
        [DisplayName("飾品")] Accessories = 301,

        ///秘笈(戰場)=4
        [DisplayName("拳法祕笈")] Fist_Secret_Scroll = 401,
        [DisplayName("腿法秘笈")] Leg_Secret_Scroll = 402,
        [DisplayName("劍法秘笈")] Sward_Secret_Scroll = 403,
        [DisplayName("刀法秘笈")] Knife_Secret_Scroll = 404,
        [DisplayName("長柄秘笈")] Polearms_Secret_Scroll = 405,
        [DisplayName("短柄秘笈")] Short_Secret_Scroll = 406,
        [DisplayName("暗器秘笈")] Throw_Secret_Scroll = 407,
        [DisplayName("心法秘笈")] InternalStyle_Secret_Scroll = 408,
        [DisplayName("其他書籍")] Other_Secret_Scroll = 409,
        /// <summary>
        /// Library variants add 10 to their base scroll code, so Fist_Secret_Scroll 401 becomes
        /// 411. The hundreds digit stays 4, keeping them in the book group.
        /// </summary>
        [DisplayName("拳法祕笈(藏荊閣)")] Fist_Secret_Scroll_Libary = 411,
        [DisplayName("腿法秘笈(藏荊閣)")] Leg_Secret_Scroll_Libary = 412,
        [DisplayName("劍法秘笈(藏荊閣)")] Sward_Secret_Scroll_Libary = 413,
        [DisplayName("刀法秘笈(藏荊閣)")] Knife_Secret_Scroll_Libary = 414,
        [DisplayName("長柄秘笈(藏荊閣)")] Polearms_Secret_Scroll_Libary = 415,
        [DisplayName("短柄秘笈(藏荊閣)")] Short_Secret_Scroll_Libary = 416,
        [DisplayName("暗器秘笈(藏荊閣)")] Throw_Secret_Scroll_Libary = 417,
        [DisplayName("心法秘笈(藏荊閣)")] InternalStyle_Secret_Scroll_Libary = 418,
        [DisplayName("其他書籍(藏荊閣)")] Other_Secret_Scroll_Libary = 419,

        ///藥品(戰場)=5
        [DisplayName("丹藥")] Elixir = 501,
        [DisplayName("藥材")] Herb = 502,

        ///任務道具=6
        [DisplayName("主線任務道具")] Main_Quest = 601,
        [DisplayName("隊友線任務道具")] Teammate_Quest = 602,
        [DisplayName("工具人任務道具")] Tool_Man_Quest = 603,
        [DisplayName("其餘任務道具")] Other_Quest = 604,

        ///禮品類=7
        [DisplayName("古琴")] Qin = 701,
        [DisplayName("棋具")] Chess = 702,
        [DisplayName("書法")] Calligraphy = 703,
        [DisplayName("繪畫")] Painting = 704,
        [DisplayName("飲酒")] Alcohol = 705,
        [DisplayName("花卉")] Flower = 706,
        [DisplayName("書籍")] Book = 707,
        [DisplayName("古玩")] Antique = 708,
        [DisplayName("綢緞")] Silk = 709,
        [DisplayName("紙傘")] Umbrella = 710,
        [DisplayName("摺扇")] Fan = 711,
        [DisplayName("點心")] Snack = 712,
        /// <summary>
        /// Weapon = 713 is a gift category in group 7, separate from the 1xx weapon group: 713 /
        /// 100 gives 7, not 1.
        /// </summary>
        [DisplayName("武器")] Weapon = 713,
        [DisplayName("茶葉")] Tea = 714,
        [DisplayName("雜物")] Sundries = 715,

        ///配方=8
        [DisplayName("鍛造圖紙")] Forging = 801,
        /// <summary>
        /// Medicine = 802 is a formula in group 8, not in Elixir and Herb's group 5, even though
        /// PropsType's Medicine member has the value 5.
        /// </summary>
        [DisplayName("丹藥配方")] Medicine = 802,
    }
}
