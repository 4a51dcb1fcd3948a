/*
 * Two social reward nodes. SetPlayerGoodDeeds runs the inherited calculation on the player's base
 * good-deeds value and shows a fixed prompt. CommunityAction opens or closes an NPC as a social
 * target for the player.
 */
using UnityEngine;
using Fenratro.UI;
using Fenratro.Utility;

namespace Fenratro.Flow
{
    [Description("獎勵/社群/玩家行善值")]
    public class SetPlayerGoodDeeds : CalculatorAction
    {
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            string id = GetId();
            if (id.IsNullOrEmpty())
                return false;

            var infoData = Game.GameData.Character[id];
            // Only Base changes: it is replaced by Execute's result for its current value.
            infoData.GoodDeeds.Base = Execute(infoData.GoodDeeds.Base);

            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage();

            return true;
        }
        protected void ShowMessage()
        {
            string messageText = "{0}";
            // The text is posted as loaded, with no formatting, so it carries no amount or name.
            messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward50401_PlayerGoodnessUp").Text;
            Game.UI.AddMessage(messageText, UIPromptMessage.PromptType.Special);
        }

        protected string GetId()
        {
            return GameConfig.Player;
        }

        public override string ToString()
        {
            return string.Format("設定編號 : {0} 行善值 {1} {2} ", GetId(), method, value);
        }
    }
    
    [Description("獎勵/社群/增加or移除社交對象")]
    public class CommunityAction : GameAction
    {
        [InputField("NPC 編號", false)]
        public string id;

        [InputField("增加/移除(打勾 = 給玩家用, 不打勾 = 不給玩家用)", false)]
        public bool isAdd = true;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            if (id.IsNullOrEmpty())
                return false;
            // Both the community order and the record's isOpen flag follow isAdd, so afterwards
            // they agree. True opens the order and marks it open; false closes it and marks it
            // closed.
            if (isAdd)
            {
                Game.GameData.NurturanceOrder.OpenCommunityOrder(id);        
            }
            else
            {
                Game.GameData.NurturanceOrder.CloseCommunityOrder(id);        
            }
            Game.GameData.Community[id].isOpen = isAdd;

            return true;
        }

        public override string ToString()
        {
            string adds = isAdd ? "增加" : "移除";
            return $"社交對象{adds} {id}";
        }
    }
}
