/*
 * Condition that counts how many of a character's mantras and skills sit at their own MaxLevel and
 * compares that total through Comparator.Execute; only a Player variant exists here.
 */
using Fenratro.Utility;
using System.Linq;

namespace Fenratro.Flow
{

    public abstract class CheckLevelMaxMantrasAndSkills : Comparator
    {
        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            string id = GetId();

            if (id.IsNullOrEmpty()) return false;

            Data.CharacterInfoData characterData = Game.GameData.Character[id];
            Data.CharacterMantraData characterMantra = characterData.Mantra;
            Data.CharacterSkillData characterSkill = characterData.Skill;
            int count = 0;

            //count : 滿階武學與心法的總數
            count = characterMantra.Where(x => x.Value.Level == x.Value.MaxLevel).Count() +
                    characterSkill.Where(x => x.Value.Level == x.Value.MaxLevel).Count();

            return Execute(count);
        }

        public override string ToString()
        {
            return $"檢查編號 : {GetId()} 的十階武學與心法總數 {base.ToString()}";
        }

    }

    [Description("條件/檢查 Player /檢查 Player 十階武學與心法總數")]
    [MenuOrder(1118)]
    public class CheckPlayerLevelMaxMantrasAndSkills : CheckLevelMaxMantrasAndSkills
    {
        protected override string GetId() => GameConfig.Player;
    }

}
