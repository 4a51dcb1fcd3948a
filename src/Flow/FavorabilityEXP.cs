/*
 * Two social reward nodes for one NPC. SetFavorabilityEXP applies the inherited calculation
 * (method and value) to the NPC's favorability experience, then posts a prompt sized by value.
 * SetFavorabilityRank asks the favorability data to rank up, then posts two prompts. Both read the
 * display name from the exterior record before changing anything. Both skip the prompt, but not
 * the change, when the graph's IsShowMessage variable is false.
 */
using Artemis;
using Fenratro;
using UnityEngine;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Utility;

namespace Fenratro.Flow
{
    [Description("獎勵/社群/社群經驗")]
    public class SetFavorabilityEXP : CalculatorAction
    {
        [InputField("NPC 的 Character 編號")]
        public string npcId;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            string id = GetId();
            if (id.IsNullOrEmpty())
                return false;

            CharacterExteriorData exteriorData = Game.GameData.Exterior[id];
            string character_name = exteriorData.SurName + exteriorData.Name;

            var favorabilityData = Game.GameData.Community[id].Favorability;
            // The new experience is whatever Execute returns for the current Exp, and it is
            // written straight back into the community record.
            favorabilityData.Exp = Execute(favorabilityData.Exp);

            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage(character_name);

            return true;
        }

        protected void ShowMessage(string npc_name)
        {
            string messageText = "{0}";
            // The prompt tier depends only on value, not on method: 1–2 gives XS, 3–4 S, 5–6 M,
            // 7–8 L, and 9 or more XL, so a value of 5 uses the M text. A value below 1 leaves the
            // format as "{0}", and the prompt is just the NPC name.
            if (value >= 1 && value <= 2)
            {
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50201_NpcFavorabilityValueUpXS").Text;
            }
            else if (value >= 3 && value <= 4)
            {
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50202_NpcFavorabilityValueUpS").Text;
            }
            else if (value >= 5 && value <= 6)
            {
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50203_NpcFavorabilityValueUpM").Text;
            }
            else if (value >= 7 && value <= 8)
            {
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50204_NpcFavorabilityValueUpL").Text;
            }
            else if (value >= 9)
            {
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50205_NpcFavorabilityValueUpXL").Text;
            }

            string txt = "";
            txt = string.Format(messageText, npc_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Normal);
        }

        /// <summary>
        /// Returns npcId as it is. An empty value makes GetValue stop before touching any data.
        /// </summary>
        protected string GetId()
        {
            return npcId;
        }

        public override string ToString()
        {
            return string.Format("設定編號 : {0} 好感度 {1} {2} ", GetId(), method, value);
        }
    }

    [Description("獎勵/社群/提升階段")]
    public class SetFavorabilityRank : GameAction
    {
        [InputField("NPC 的 Character 編號")]
        public string npcId;

        [InputField("增加的社群能力(逗號分開)", false)]
        public string favorabilityability;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            string id = GetId();
            if (id.IsNullOrEmpty())
                return false;

            CharacterExteriorData exteriorData = Game.GameData.Exterior[id];
            string character_name = exteriorData.SurName + exteriorData.Name;

            var favorabilityData = Game.GameData.Community[id].Favorability;
            
            //提升階段
            favorabilityData.RankUp(id);

            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage(character_name);

            return true;
        }

        protected string GetId()
        {
            return npcId;
        }

        /// <summary>
        /// Posts the favorability-level prompt first and the power-level prompt second, each
        /// formatted with only the NPC name.
        /// </summary>
        protected void ShowMessage(string npc_name)
        {
            string messageText = "{0}";
            messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50201_NpcFavorabilityLevelUp").Text;
            string txt = "";
            txt = string.Format(messageText, npc_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Normal);

            messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50301_NpcPowerLevelUp").Text;
            txt = string.Format(messageText, npc_name);
            Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Normal);

        }

        public override string ToString()
        {
            return string.Format("設定編號 : {0} 好感度階段提升", GetId());
        }
    }
}
