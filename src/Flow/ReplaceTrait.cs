/*
 * Swaps one trait for another on a character, then announces the upgraded trait. GetValue gets the
 * character id from the subclass, removes OldID, learns NewID, and reads back the NewID trait for
 * its display name. It then passes the joined surname and name to the subclass's ShowMessage. The
 * player and NPC subclasses differ only in where the id comes from and which string-table text
 * they format.
 */
using Artemis;
using Fenratro;
using UnityEngine;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Utility;

namespace Fenratro.Flow
{
    public abstract class ReplaceTrait : GameAction
    {
        [InputField("舊ID")]
        public string OldID = "";

        [InputField("新ID")]
        public string NewID = "";

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            string id = GetId();
            if (id.IsNullOrEmpty())
                return false;

            // The info and exterior records are read with the same id. The name is SurName and
            // Name joined with no separator, so "A" and "B" give "AB".
            CharacterInfoData infoData = Game.GameData.Character[id];
            CharacterExteriorData exteriorData = Game.GameData.Exterior[id];
            string character_name = exteriorData.SurName + exteriorData.Name;

            if (infoData != null)
            {
                infoData.AbolishTrait(OldID);
                infoData.LearnTrait(NewID);
            }

            if (infoData == null)
                return false;

            TraitData traitData = infoData.Trait[NewID];

            // The trait swap has already happened at this point, so a false IsShowMessage graph
            // variable only hides the prompt. With no graph, the prompt is always shown.
            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage(character_name, traitData.Item.Name);

            return true;
        }
        /// <summary>
        /// Empty by default, so a subclass that does not override it swaps traits without any
        /// prompt.
        /// </summary>
        protected virtual void ShowMessage(string npc_name, string trait_name)
        {

        }

        public override string ToString()
        {
            return string.Format("設定編號 : {0} 特質 {1} 取代成 {2}", GetId(), OldID, NewID);
        }
    }

    [Description("獎勵/武學/玩家/取代特質")]
    public class ReplacePlayerTrait : ReplaceTrait
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }

        protected override void ShowMessage(string npc_name, string trait_name)
        {
            string messageText = "{0}";
            messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward31502_PlayerTraitPowerUp").Text;
            string txt = "";
            txt = string.Format(messageText, trait_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Special);
        }
    }
    [Description("獎勵/武學/NPC/取代特質")]
    public class ReplaceNPCTrait : ReplaceTrait
    {
        [InputField("NPC 的 Character 編號")]
        public string npcId;
        protected override string GetId()
        {
            return npcId;
        }

        protected override void ShowMessage(string npc_name, string trait_name)
        {
            string messageText = "{0}";
            messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward31602_NpcTraitPowerUp").Text;
            string txt = "";
            txt = string.Format(messageText, npc_name, trait_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Special);
        }
    }
}
