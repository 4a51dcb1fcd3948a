/*
 * Reward nodes that change the player's inventory, money or party, or announce a notebook entry,
 * and then post a prompt. Each GetValue does nothing and returns false outside play mode, applies
 * its change, and then decides whether to post the message. If the node belongs to a graph, the
 * graph's IsShowMessage variable makes that choice; a node with no graph always posts. Messages
 * come from string-table templates chosen by method and filled in with string.Format.
 */
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Flow
{
    /// <summary>
    /// 獎勵/玩家財產/道具
    /// </summary>
    [Description("獎勵/玩家財產/道具")]
    public class RewardProps : CalculatorAction
    {
        [InputField("Props 編號", true)]
        public string propsId;

        protected string GetId() => propsId;

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;

            // The item name and count are captured before the inventory changes, and Clear then
            // replaces count with the amount held just before removal.
            var props = Game.Data.Get<Props>(propsId);
            var count = value;
            var name = props.Name;
            switch (method)
            {
                case Method.Add:
                    Game.GameData.Inventory.Add(propsId, value, true);
                    break;
                case Method.Assign:
                    Game.GameData.Inventory.Assign(propsId, value);
                    break;
                case Method.Sub:
                    Game.GameData.Inventory.Remove(propsId, value);
                    break;
                case Method.Clear:
                    // For Clear the message reports what was actually held, e.g. 7 items held
                    // gives count 7 whatever value is set to.
                    count = Game.GameData.Inventory.PropsCount(propsId);
                    Game.GameData.Inventory.RemoveAll(propsId);
                    break;
            }

            if (Graph != null)
            {
                // Returns true even when the message is suppressed, because the change has already
                // been applied.
                bool isShow = (bool)Graph?.GetVariable("IsShowMessage");
                if (!isShow)
                    return true;
            }

            ShowMessage(name, count);
            return true;
        }

        void ShowMessage(string name, int count)
        {
            // Assign matches no case, so it keeps this template and prints name and count back to
            // back, e.g. name X with count 3 gives "X3".
            string messageText = "{0}{1}";
            switch (method)
            {
                case Method.Add:
                    messageText = Game.Data.Get<StringTable>("Reward10101_PropsAdd").Text;
                    break;
                case Method.Sub:
                case Method.Clear:
                    messageText = Game.Data.Get<StringTable>("Reward10102_PropsLose").Text;
                    break;
            }
            string msg = string.Format(messageText, name, count);
            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
        }

        public override string ToString()
        {
            // The editor label uses the method's display name from EnumDisplayName, not its raw
            // enum name.
            string methodStr = EnumDisplayName.GetEnumDisplayName(typeof(Method), method.ToString("g"));
            return $"道具編號 : {GetId()} 的數量 {methodStr} {value}";
        }
    }

    /// <summary>
    /// 獎勵/玩家財產/金錢
    /// </summary>
    [Description("獎勵/玩家財產/金錢")]
    public class RewardMoney : CalculatorAction
    {
        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;

            // The message always shows the configured value, not how far the balance really moved.
            int count = value;
            // Execute from the base class combines the current money with the method and value,
            // and its result replaces the balance.
            Game.GameData.Money = Execute(Game.GameData.Money);

            if (Graph != null)
            {
                bool isShow = (bool)Graph?.GetVariable("IsShowMessage");
                if (!isShow)
                    return true;
            }

            ShowMessage(count);
            return true;
        }

        private void ShowMessage(int count)
        {
            string messageText = "{0}";
            switch (method)
            {
                case Method.Add:
                    messageText = Game.Data.Get<StringTable>("Reward10201_MoneyAdd").Text;
                    break;
                case Method.Sub:
                case Method.Clear:
                    messageText = Game.Data.Get<StringTable>("Reward10202_MoneyLose").Text;
                    break;
            }
            string msg = string.Format(messageText, count);
            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
        }

        public override string ToString()
        {
            string methodStr = EnumDisplayName.GetEnumDisplayName(typeof(Method), method.ToString("g"));
            return $"玩家金錢 : {methodStr} {value}";
        }
    }

    /// <summary>
    /// 獎勵/玩家財產/隊友
    /// </summary>
    [Description("獎勵/玩家財產/隊友")]
    public class RewardTeamMember : GameAction
    {
        [InputField("修改方式", true)]
        public Method method;

        [InputField("隊友ID", true)]
        public string memberid;

        [InputField("是否為必帶隊友", true)]
        public bool isNeed;

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            if (memberid.IsNullOrEmpty()) return false;
            // The exterior is read before the party changes and is used only to build the
            // displayed surname plus name.
            var exterior = Game.GameData.Exterior[memberid];
            switch (method)
            {
                case Method.Add:
                case Method.Assign:
                    // Add and Assign both join the member and pass isNeed on to the party; Sub and
                    // Clear both remove the member.
                    Game.GameData.Party.AddParty(memberid, isNeed);
                    break;
                case Method.Sub:
                case Method.Clear:
                    Game.GameData.Party.RemoveParty(memberid);
                    break;
            }

            if (Graph != null)
            {
                bool isShow = (bool)Graph?.GetVariable("IsShowMessage");
                if (!isShow)
                    return true;
            }

            ShowMessage($"{exterior.SurName}{exterior.Name}");
            return true;
        }

        void ShowMessage(string name)
        {
            string messageText = "{0}";
            switch (method)
            {
                case Method.Add:
                case Method.Assign:
                    messageText = Game.Data.Get<StringTable>("Reward10301_TeammateJoin").Text;
                    break;
                case Method.Sub:
                case Method.Clear:
                    messageText = Game.Data.Get<StringTable>("Reward10302_TeammateLeave").Text;
                    break;
            }
            string msg = string.Format(messageText, name);
            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
        }

        public override string ToString()
        {
            // Any method other than Sub or Clear is labelled as joining, which matches how
            // GetValue treats Add and Assign.
            string methodStr = "加入隊伍";
            if (method == Method.Sub || method == Method.Clear)
                methodStr = "退出隊伍";

            return $"隊友ID : {memberid} {methodStr}";
        }
    }

    /// <summary>
    /// 獎勵/玩家財產/記事本
    /// </summary>
    [Description("獎勵/玩家財產/記事本")]
    public class RewardNodeBook : GameAction
    {
        [InputField("記事本ID", true)]
        public string bookid;

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            if (bookid.IsNullOrEmpty()) return false;

            // Posts the notebook prompt whenever bookid is set. Unlike the other nodes, it ignores
            // IsShowMessage, and the text is not formatted with the id.
            string msg = Game.Data.Get<StringTable>("Reward10401_NotebookAdd").Text;
            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
            return true;
        }

        public override string ToString()
        {
            string methodStr = "加入筆記";

            return $"記事本ID : {bookid} {methodStr}";
        }
    }
}
