/*
 * Teaches SkillId to the character whose id the owning graph holds in its CharacterId variable.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;
using Fenratro.Data;

namespace Fenratro.Flow
{
    [Description("技能動作/學習技能")]
    public class LearnSkill : AbilityAction
    {
        [InputField("技能id")]
        public string SkillId;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying || SkillId.IsNullOrEmpty())
            {
                return false;
            }
            // This is null when there is no graph or the graph has no CharacterId variable;
            // otherwise the variable's node is evaluated.
            string characterId = (string)Graph?.GetVariable("CharacterId");
            if (characterId == null)
            {
                return false;
            }
            Game.GameData.Character[characterId].LearnSkill(SkillId, false, true);
            return true;
        }

        public override string ToString()
        {
            return "學習技能 : " + SkillId;
        }

    }
}
