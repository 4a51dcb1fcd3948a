/*
 * Mantra counterpart of CheckSkillLevel: it finds the character, looks up mantra_Id in its mantra
 * table and feeds that mantra's level into Comparator.Execute. A missing key or a null entry
 * returns false rather than comparing, as do running outside play mode and an empty character id.
 */
using Fenratro.Utility;

namespace Fenratro.Flow
{

    public abstract class CheckMantraLevel : Comparator
    {
        [InputField("心法編號", true)]
        public string mantra_Id;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            string id = GetId();

            if (id.IsNullOrEmpty()) return false;

            Data.CharacterInfoData characterData = Game.GameData.Character[id];
            Data.CharacterMantraData characterMantra = characterData.Mantra;

            // Checked first so an absent mantra gives false instead of reaching the indexer.
            if (!characterMantra.ContainsKey(mantra_Id)) return false;

            Data.MantraData mantraData = characterMantra[mantra_Id];

            if (mantraData == null) return false;

            return Execute(mantraData.Level);
        }

        public override string ToString()
        {
            return $"檢查 {GetId()} 的心法 {mantra_Id} 等級 {base.ToString()}";
        }
    }

    [Description("條件/檢查 NPC /檢查 NPC 心法等級")]
    [MenuOrder(1116)]
    public class CheckNpcMantraLevel : CheckMantraLevel
    {

        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;
    }

    [Description("條件/檢查 Player /檢查 Player 心法等級")]
    [MenuOrder(1117)]
    public class CheckPlayerMantraLevel : CheckMantraLevel
    {
        /// <summary>
        /// Reads the player's character through GameConfig.Player.
        /// </summary>
        protected override string GetId() => GameConfig.Player;
    }

}
