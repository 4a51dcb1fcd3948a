/*
 * Records one learned skill held in CharacterInfo.Skills, with its id, current level and
 * SkillColumn slot. Editing these members raises no notification on the owning character.
 */
using FileHelpers;
using Fenratro.Utility;

namespace Fenratro.Data
{
    [System.Serializable]
    public class CharacterSkill
    {
        /// <summary>
        /// 技能編號
        /// </summary>
        [DisplayName("技能編號")]
        public string Id { get; set; }

        /// <summary>
        /// 目前等級
        /// </summary>
        [DisplayName("目前等級")]
        public int Level { get; set; }

        /// <summary>
        /// 裝備的欄位
        /// </summary>
        [DisplayName("裝備的欄位")]
        public SkillColumn Column { get; set; }
    }
}
