/*
 * Records one learned mantra held in CharacterInfo.Mantras, with its id, current level and an
 * IsWork flag that starts false. Editing these members raises no notification on the owning
 * character.
 */
using FileHelpers;
using Fenratro.Utility;

namespace Fenratro.Data
{
    [System.Serializable]
    public class CharacterMantra
    {
        /// <summary>
        /// 心法編號
        /// </summary>
        [DisplayName("心法編號")]
        public string Id { get; set; }

        /// <summary>
        /// 目前等級
        /// </summary>
        [DisplayName("目前等級")]
        public int Level { get; set; }

        /// <summary>
        /// 是否運行
        /// </summary>
        [DisplayName("是否運行")]
        public bool IsWork = false;
    }
}
