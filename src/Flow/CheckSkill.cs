/*
 * Condition that is true when a character's skill table does or does not contain a given skill,
 * with isContains choosing which. Subclasses supply the character id, either from a typed NPC id
 * or from GameConfig.Player.
 */
using Fenratro.Data;
using Fenratro.Utility;

namespace Fenratro.Flow
{

    public abstract class CheckSkill : ConditionNode
    {
        [InputField("技能編號", true)]
        public string skill_Id;
        [InputField("是否具備此能力", true)]
        public bool isContains;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            string id = GetId();

            // An empty id and being outside play mode both yield false, whatever isContains says.
            if (id.IsNullOrEmpty()) return false;

            CharacterInfoData characterData = Game.GameData.Character[id];
            SkillData skillData = null;
            if (characterData.Skill.ContainsKey(skill_Id))
            {
                skillData = characterData.Skill[skill_Id];
            }

            // With isContains false, a missing key or a null entry makes this true; with
            // isContains true, only a non-null entry does.
            return isContains == (skillData != null);
        }

        public override string ToString()
        {
            string name = isContains ? "具備" : "不具備";
            return $"{GetId()}{name}編號 {skill_Id}的技能";
        }
    }

    [Description("條件/檢查 NPC /檢查 NPC 技能")]
    [MenuOrder(1112)]
    public class CheckNpcSkill : CheckSkill
    {

        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;
    }

    [Description("條件/檢查 Player /檢查 Player 技能")]
    [MenuOrder(1113)]
    public class CheckPlayerSkill : CheckSkill
    {
        protected override string GetId() => GameConfig.Player;
    }

}
