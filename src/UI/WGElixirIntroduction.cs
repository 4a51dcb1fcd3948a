/*
 * Item description panel that adds a held count, a money amount and a teacher's line to the base
 * item introduction.
 */
using Fenratro;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGElixirIntroduction : WGPropsIntroduction
    {
        [SerializeField]
        private WGText holdCount;
        [SerializeField]
        private WGText hasMoney;
        [SerializeField]
        private WGText talk;

        /// <summary>
        /// A null info leaves the panel unchanged. Otherwise the base fields are filled first, and
        /// each extra text is set only when it is given, so a null field keeps its previous text.
        /// </summary>
        public void UpdateWidget(ElixirIntroductionInfo elixirIntroductionInfo)
        {
            if (elixirIntroductionInfo == null)
                return;

            base.UpdateWidget(elixirIntroductionInfo);

            if (elixirIntroductionInfo.HoldCount != null)
                holdCount.Text = elixirIntroductionInfo.HoldCount;

            if (elixirIntroductionInfo.HasMoney != null)
                hasMoney.Text = elixirIntroductionInfo.HasMoney;

            if (elixirIntroductionInfo.TeacherTalk != null)
                talk.Text = elixirIntroductionInfo.TeacherTalk;
        }
    }

    /// <summary>
    /// 物品介紹資訊
    /// </summary>
    public class ElixirIntroductionInfo : PropsIntroductionInfo
    {
        public string HoldCount;
        public string HasMoney;
        public string TeacherTalk;
    }
}
