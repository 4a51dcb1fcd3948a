/*
 * Player and NPC versions of the trait reward node. Each overrides GetId to say whose trait is
 * granted and ShowMessage to build the prompt shown afterwards. The player prompt formats only the
 * trait name, while the NPC prompt formats the NPC name first and then the trait name.
 */
using UnityEngine;
using Fenratro.UI;

namespace Fenratro.Flow
{
    [Description("獎勵/武學/玩家/習得特質")]
    public class SetPlayerTrait : SetTrait
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }

        protected override void ShowMessage(string npc_name, string trait_name)
        {
            string messageText = "{0}";

            // Assign and Add share the learn-trait text. For any other method the format stays "{0}",
            // so the prompt shows only the trait name.
            switch (this.method)
            {
                //武學增加
                case Method.Assign:
                case Method.Add:
                    messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward31501_PlayerLearnTrait").Text;
                    break;
            }
            string txt = "";
            txt = string.Format(messageText, trait_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Special);
        }
    }
    [Description("獎勵/武學/NPC/習得特質")]
    public class SetNpcTrait : SetTrait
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

            // The default "{0}" takes only the first argument, so for methods other than Assign and
            // Add the prompt shows just the NPC name.
            switch (this.method)
            {
                //武學增加
                case Method.Assign:
                case Method.Add:

                    messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward31601_NpcLearnTrait").Text;
                    break;
            }
            string txt = "";
            txt = string.Format(messageText, npc_name, trait_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Special);
        }
    }
}
