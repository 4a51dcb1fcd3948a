/*
 * Drives the alchemy screen: it turns the learned recipe ids from GameData into AlchemyInfo
 * entries, fills the scroll rows and the introduction panel from them, and works out the quantity
 * and cost shown in the deal panel before asking for confirmation and running the recipe. The
 * selected row index (elixirIndex) and the last computed max_buy_count are shared state, so
 * UpdateIntroduction must run before the deal methods, and UpdateAlchemyDeal before
 * ExecuteRefining. AlchemyInfo resolves a recipe id to its Alchemy record and the Props it
 * produces.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.Collections.Generic;

using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlAlchemy : CtrlFrom
    {
        private const string pinchedForMoneyId = "SecondaryInterface0402";
        private const string propsMaxId = "SecondaryInterface0403";
        private const string confirmHintId = "SecondaryInterface0201";

        /// <summary>
        /// Built by IntiAlchemy in the same order as GameData.Alchemy.Learned, so a scroll index
        /// maps directly to an entry here.
        /// </summary>
        private List<AlchemyInfo> learned = new List<AlchemyInfo>();

        /// <summary>
        /// Quantity in the deal panel; UpdateAlchemyDeal keeps it at least 1 and lowers it to 99
        /// minus the held count when the stack limit would be passed.
        /// </summary>
        private int elixirCount = 1;
        private int elixirIndex;
        private const int maxPropsCount = 99;
        /// <summary>
        /// Recomputed in each UpdateAlchemyDeal as money divided by unit price; ExecuteRefining
        /// reads the last value.
        /// </summary>
        private int max_buy_count = 0;

        private UIAlchemy view;

        /// <summary>
        /// UpdateIntroduction picks one of these three ids at random for the teacher line.
        /// </summary>
        private string[] randomTalkId = new string[]
        {
            "SecondaryInterface0202",
            "SecondaryInterface0203","SecondaryInterface0204"
        };
        public enum Status { AlchemyList, AlchemyDeal }

        public Status status { get; private set; } = Status.AlchemyList;

        public CtrlAlchemy(UIAlchemy view)
        {
            this.view = view;
        }

        /// <summary>
        /// Rebuilds the list from scratch on each call; if the learned list is null it returns
        /// right after clearing, leaving the view and status untouched.
        /// </summary>
        public void IntiAlchemy()
        {
            learned.Clear();
            List<string> list = GameData.Alchemy.Learned;
            if (list == null) return;
            for (int i = 0; i < list.Count; i++)
            {
                AlchemyInfo alchemyInfo = new AlchemyInfo();
                alchemyInfo.Id = list[i];
                alchemyInfo.Initialize();
                learned.Add(alchemyInfo);
            }
            view.UpdateElixir(learned.Count);
            ChangeStatus(Status.AlchemyList);
        }

        /// <summary>
        /// Called for each scroll row; the row's sign stays on until UpdateIntroduction marks the
        /// recipe as watched.
        /// </summary>
        public void UpdateElixirBtn(IScrollItme item)
        {
            AlchemyInfo info = learned[item.Index];
            Alchemy alchemy = info.Item;
            Props props = info.Elixir;
            ScrollInfo scrollInfo = new ScrollInfo();
            scrollInfo.ItemName = props?.Name;
            scrollInfo.ItemIcon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory));
            scrollInfo.Remark = props.Price.ToString();
            scrollInfo.IsShowSign = !GameData.Alchemy.IsWatched(alchemy.Id);
            item?.UpdateWidget(scrollInfo);
        }

        public void UpdateIntroduction(int index)
        {
            // Stored before the bounds check, so an out-of-range index is still kept for the deal
            // methods.
            elixirIndex = index;

            if (learned.Count <= 0 || index >= learned.Count)
            {
                Debug.LogError(string.Format("Alchemy 的 Scroll 給出的Index出現問題, Index: {0}", index));
                return;
            }
            AlchemyInfo info = learned[index];
            Alchemy alchemy = info.Item;
            Props props = info.Elixir;
            // Selecting a recipe marks it watched, which clears its sign on the next row refresh.
            GameData.Alchemy.Watch(alchemy.Id);
            ElixirIntroductionInfo elixirIntroductionInfo = new ElixirIntroductionInfo();
            elixirIntroductionInfo.PropsName = props.Name;
            if (GameData.Inventory[props.Id] != null)
                elixirIntroductionInfo.HoldCount = GameData.Inventory[props.Id].Count.ToString();
            else
                elixirIntroductionInfo.HoldCount = "0";
            elixirIntroductionInfo.HasMoney = GameData.Money.ToString();
            elixirIntroductionInfo.Description = props.Description; // Props 上的介紹
            elixirIntroductionInfo.EffectDescription = props.PropsEffectDescription; // Props 物品效果
            // The integer overload of Range excludes the upper bound, giving 0, 1 or 2 to match
            // the three ids.
            int randomIndex = UnityEngine.Random.Range(0, 3);
            elixirIntroductionInfo.TeacherTalk = Data.Get<Fenratro.Data.StringTable>(randomTalkId[randomIndex]).Text.Replace(true);
            view.UpdateElixirIntroduction(elixirIntroductionInfo);
        }

        /// <summary>
        /// Starts a new deal at quantity 1 and refreshes the panel with no change.
        /// </summary>
        public void ResetAlchemyDeal()
        {
            elixirCount = 1;
            UpdateAlchemyDeal(0);
        }

        /// <summary>
        /// count is a delta added to the current quantity, so a step control can pass positive or
        /// negative steps.
        /// </summary>
        public void UpdateAlchemyDeal(int count)
        {
            elixirCount += count;
            if (elixirCount < 1)
                elixirCount = 1;

            AlchemyInfo info = learned[elixirIndex];
            Alchemy alchemy = info.Item;
            Props props = info.Elixir;

            AlchemyDealInfo alchemyDealInfo = new AlchemyDealInfo();

            int hasMoney = GameData.Money;
            int unitPrice = props.Price;
            int hasCount = 0;
            if (GameData.Inventory[props.Id] != null)
            {
                hasCount = GameData.Inventory[props.Id].Count;
            }

            // Integer division, e.g. 250 money at a price of 30 gives 8.
            max_buy_count = hasMoney / unitPrice;
            // The stack limit is checked first: with 95 held and a quantity of 6, 101 exceeds 99,
            // so the quantity drops to 4 and the props tip shows even if money is also short. When
            // only money is short the quantity is kept and only the tip changes.
            if (elixirCount + hasCount > maxPropsCount)
            {
                alchemyDealInfo.TipText = Data.Get<Fenratro.Data.StringTable>(propsMaxId).Text;
                elixirCount = maxPropsCount - hasCount;
            }
            else if (elixirCount > max_buy_count)
            {
                alchemyDealInfo.TipText = Data.Get<Fenratro.Data.StringTable>(pinchedForMoneyId).Text;
            }
            else
            {
                alchemyDealInfo.TipText = "";
            }

            alchemyDealInfo.BuyCount = elixirCount.ToString();
            // Cost follows the adjusted quantity: 4 at a price of 30 shows 120.
            alchemyDealInfo.NeedMoney = (elixirCount * unitPrice).ToString();

            view.UpdateAlchemyDeal(alchemyDealInfo);
        }

        /// <summary>
        /// Stores the status and lets the view switch its input handling and cover to match.
        /// </summary>
        public void ChangeStatus(Status status)
        {
            this.status = status;
            view.SetInput(status);
            view.SetStatusCover(status);
        }

        public void ExecuteRefining()
        {
            // Opens the confirm window only when the quantity fits the money limit from the last
            // UpdateAlchemyDeal; otherwise nothing happens.
            if (elixirCount > 0 && elixirCount <= max_buy_count)
            {
                string msgFormat = Data.Get<Fenratro.Data.StringTable>(confirmHintId)?.Text;
                // The confirm text is formatted with the elixir name as {0} and the quantity as
                // {1}.
                string msg = string.Format(msgFormat, learned[elixirIndex].Elixir.Name, elixirCount);
                view.OpenConfirmWindow(msg);
            }
        }

        /// <summary>
        /// Hands the selected recipe id and current quantity to GameData.Alchemy.Execute.
        /// </summary>
        public void ConfirmRefining() => GameData.Alchemy.Execute(learned[elixirIndex].Item.Id, elixirCount);
    }

    /// <summary>
    /// Pairs a recipe id with its Alchemy record and the Props that recipe yields.
    /// </summary>
    public class AlchemyInfo 
    {
        public Fenratro.Data.IDataProvider Data { get => Game.Data; }

        public string Id { private get; set; }

        public Alchemy Item { get; private set; }
        public Props Elixir { get; private set; }

        public bool IsConditionPass { get; set; }


        /// <summary>
        /// Id must be set first. A missing Alchemy record is logged and leaves both Item and Elixir
        /// null; a missing Props record is logged and leaves only Elixir null.
        /// </summary>
        public void Initialize()
        {
            Item = Data.Get<Alchemy>(Id);
            if (Item == null)
            {
                Logger.Log(string.Format("請檢查{0}.txt 是否有該ID : {1}", "Alchemy", Id), Logger.LogLevel.ERROR);
            }
            else
            {
                Elixir = Data.Get<Props>(Item?.PropsId);
                if (Elixir == null)
                {
                    Logger.Log(string.Format("請檢查{0}.txt 是否有該ID : {1}", "Props", Item.PropsId), Logger.LogLevel.ERROR);
                }
            }
        }
    }
}
