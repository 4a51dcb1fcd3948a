/*
 * Condition that reads the level of one skill on a character and hands it to the inherited
 * Comparator.Execute. Any failure along the way, such as no play mode, an empty character id, a
 * missing skill key or a null entry, returns false before any comparison runs.
 */
using Fenratro.Utility;

namespace Fenratro.Flow
{

    public abstract class CheckSkillLevel : Comparator
    {
        [InputField("技能編號", true)]
        public string skillid;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            string id = GetId();

            if (id.IsNullOrEmpty()) return false;

            Data.CharacterInfoData characterData = Game.GameData.Character[id];
            Data.CharacterSkillData characterSkill = characterData.Skill;

            if (!characterSkill.ContainsKey(skillid)) return false;

            Data.SkillData skillData = characterSkill[skillid];

            if (skillData == null) return false;

            return Execute(skillData.Level);
        }

        public override string ToString()
        {
            // base.ToString() supplies the comparator's own text after the skill and level
            // wording.
            return $"檢查 {GetId()} 的技能 {skillid} 等級 {base.ToString()}";
        }

    }


    [Description("條件/檢查 NPC /檢查 NPC 技能等級")]
    [MenuOrder(1110)]
    public class CheckNpcSkillLevel : CheckSkillLevel
    {

        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;
    }

    [Description("條件/檢查 Player /檢查 Player 技能等級")]
    [MenuOrder(1111)]
    public class CheckPlayerSkillLevel : CheckSkillLevel
    {
        /// <summary>
        /// The player variant uses GameConfig.Player in place of a typed NPC id.
        /// </summary>
        protected override string GetId() => GameConfig.Player;
    }

}
