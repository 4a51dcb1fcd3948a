/*
 * Condition that checks whether a character's mantra table holds a non-null entry for mantra_Id,
 * with isContains choosing whether presence or absence passes. The NPC and Player subclasses
 * differ only in where the character id comes from.
 */
using Fenratro.Data;
using Fenratro.Utility;

namespace Fenratro.Flow
{

    public abstract class CheckMantra : ConditionNode
    {
        [InputField("心法編號", true)]
        public string mantra_Id;
        [InputField("是否具備此能力", true)]
        public bool isContains;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            string id = GetId();

            // Outside play mode or with an empty id the result is false even when isContains is
            // false.
            if (id.IsNullOrEmpty()) return false;

            CharacterInfoData characterData = Game.GameData.Character[id];
            MantraData skillData = characterData.Mantra[mantra_Id];

            // isContains true passes only on a non-null entry; false passes only on a null one.
            return isContains == (skillData != null);
        }

        public override string ToString()
        {
            string name = isContains ? "具備" : "不具備";
            return $"{GetId()}{name}編號 {mantra_Id}的心法";
        }
    }

    [Description("條件/檢查 NPC /檢查 NPC 心法 ")]
    [MenuOrder(1114)]
    public class CheckNpcMantra : CheckMantra
    {

        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;
    }

    [Description("條件/檢查 Player /檢查 Player 心法")]
    [MenuOrder(1115)]
    public class CheckPlayerMantra : CheckMantra
    {
        protected override string GetId() => GameConfig.Player;
    }

}
