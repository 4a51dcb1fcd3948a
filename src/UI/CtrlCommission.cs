/*
 * Builds and drives the commission board for the UICommission view: two lists, current commissions
 * and passed records, are filled from GameData.Commission on show and then read by index from the
 * view's scroll callbacks. OnShow must run before the other methods, because every method indexes
 * the lists it fills. UpdateCommission picks the tab, UpdateCommissionBtn fills each row,
 * UpdateIntroduction opens the detail pane and marks the entry as watched, and ExecuteCommission
 * followed by ConfirmCommission accepts it. categoryIndex and commissionIndex carry the current
 * tab and selection between these calls, and OnHide resets both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Manager;
using Fenratro.Utility;

namespace Fenratro.UI
{
    public class CtrlCommission : CtrlFrom
    {
        /// <summary>
        /// Keys into the StringTable for the heading shown for each QuestType. They are looked up
        /// each time a row or the detail pane is filled.
        /// </summary>
        private const string commissionTeacher = "SecondaryInterface1704";
        private const string commissionEveryDay = "SecondaryInterface1705";
        private const string commissionEmergency = "SecondaryInterface1706";
        private const string commissionWorking = "SecondaryInterface1707";
        private const string commissionInvitation = "SecondaryInterface1708";

        /// <summary>
        /// StringTable keys for the time-cost label, chosen by Quest.Schedule: 0 uses halfDay, 1
        /// uses fullDay and 2 uses nottimeConsuming.
        /// </summary>
        private const string halfDay = "SecondaryInterface1709";
        private const string fullDay = "SecondaryInterface1710";
        private const string nottimeConsuming = "SecondaryInterface1718";

        /// <summary>
        /// Keys for the texts of the two windows that ExecuteCommission can open.
        /// </summary>
        private const string confirmHintId = "SecondaryInterface1703";
        private const string conditionFailHintId = "SecondaryInterface1701";


        private UICommission view;
        /// <summary>
        /// Index 0 holds current commissions and index 1 holds passed records, matching the
        /// Category values. Entries are rebuilt on every OnShow.
        /// </summary>
        private List<CommissionInfo>[] sort = new List<CommissionInfo>[2];
        /// <summary>
        /// The order of the values matches the indices of sort and the tab indices passed to
        /// UpdateCommission.
        /// </summary>
        enum Category
        {
            Commission,
            Record
        }

        /// <summary>
        /// -1 means no tab or no entry is selected. OnHide restores this state.
        /// </summary>
        private int categoryIndex = -1;
        private int commissionIndex = -1;
        public CtrlCommission(UICommission view)
        {
            this.view = view;
        }

        /// <summary>
        /// Rebuilds both lists from the manager. Every entry is copied into a new CommissionInfo,
        /// so the view-side IsConditionPass can be set without touching the manager's data.
        /// </summary>
        public void OnShow()
        {
            // The lists are created on the first show and cleared on later shows, so the same list
            // objects are reused.
            for (int i = 0; i < sort.Length; i++)
            {
                if (sort[i] == null)
                    sort[i] = new List<CommissionInfo>();
                else
                    sort[i].Clear();
            }

            var manager = GameData.Commission;
            List<CommissionData> list = manager.GetCommissionDatas();

            // Emergency commissions are added first, then all the others. Within each group the
            // manager's order is kept, so emergencies sit at the top of the commission tab.
            List<CommissionData> emergencyList = list.FindAll((x) => x.Item.Type == QuestType.Emergency);
            for (int i = 0; i < emergencyList.Count; i++)
            {
                var data = new CommissionInfo();
                data.Id = emergencyList[i].Id;
                data.Item = emergencyList[i].Item;
                data.IsWatch = emergencyList[i].IsWatch;
                sort[0].Add(data);
            }
            List<CommissionData> otherList = list.FindAll((x) => x.Item.Type != QuestType.Emergency);
            for (int i = 0; i < otherList.Count; i++)
            {
                var data = new CommissionInfo();
                data.Id = otherList[i].Id;
                data.Item = otherList[i].Item;
                data.IsWatch = otherList[i].IsWatch;
                sort[0].Add(data);
            }

            // Passed commissions fill the record tab. The conditions and deadlines of these
            // entries are ignored later on.
            var report = manager.GetPassedCommission();
            for (int i = 0; i < report.Count; i++)
            {
                var data = new CommissionInfo();
                data.Id = report[i].Id;
                data.Item = report[i].Item;
                data.IsWatch = report[i].IsWatch;
                sort[1].Add(data);
            }
        }

        /// <summary>
        /// Clears the selection, so the next UpdateCommission call counts as a tab change and
        /// resets the scroll index.
        /// </summary>
        public void OnHide()
        {
            categoryIndex = -1;
            commissionIndex = -1;
        }

        /// <summary>
        /// Turns on the notice for tab i when at least one of its entries has IsWatch false. For
        /// example, with 3 entries of which 1 is unwatched, the notice is on.
        /// </summary>
        public void UpdateTabIsNew()
        {
            for (int i = 0; i < sort.Length; i++)
            {
                int count = 0;
                foreach (var info in sort[i])
                {
                    if (!info.IsWatch)
                        count++;
                }
                if (count > 0)
                    view.UpdateTabNotice(i, true);
                else
                    view.UpdateTabNotice(i, false);
            }
        }

        /// <summary>
        /// Selects a tab and asks the view to rebuild the scroll with that tab's entry count. Index
        /// must be 0 or 1.
        /// </summary>
        public void UpdateCommission(int index)
        {
            UpdateTabIsNew();
            // Scrolling is allowed only when the first entry is selected. The -1 left by OnHide
            // counts as "not 0", so scrolling is off right after a reopen.
            bool isCanScroll = (commissionIndex != 0) ? false : true;
            // This is true on the first call after OnHide, because categoryIndex is -1 then. It is
            // also true when the user switches tabs.
            bool isResetIndex = categoryIndex != index ? true : false;
            categoryIndex = index;
            view.UpdateCommission(sort[categoryIndex].Count, isResetIndex, isCanScroll);
        }

        /// <summary>
        /// Called by the scroll for each visible row. It evaluates the row's pick-up condition and
        /// stores the result on the CommissionInfo, and ExecuteCommission later reads that stored
        /// result. A row that has not been rendered keeps the default value true.
        /// </summary>
        public void UpdateCommissionBtn(IScrollItme item)
        {
            var data = sort[categoryIndex][item.Index];
            var info = data.Item;

            // 檢查條件
            if (data.Item.PickUpCondition != null)
            {
                // The condition object is read as a bool through GetValue, so the result reflects
                // game state at the moment the row is drawn.
                data.IsConditionPass = data.Item.PickUpCondition.GetValue<bool>();
            }
            else
            {
                data.IsConditionPass = true;
            }




            var param = new CommissionScrollInfo();
            // For any QuestType not listed here, Title is not set.
            switch (info.Type)
            {
                case QuestType.Teacher:
                    param.Title = Data.Get<StringTable>(commissionTeacher).Text;
                    break;
                case QuestType.EveryDay:
                    param.Title = Data.Get<StringTable>(commissionEveryDay).Text;
                    break;
                case QuestType.Emergency:
                    param.Title = Data.Get<StringTable>(commissionEmergency).Text;
                    break;
                case QuestType.Working:
                    param.Title = Data.Get<StringTable>(commissionWorking).Text;
                    break;
                case QuestType.Invitation:
                    param.Title = Data.Get<StringTable>(commissionInvitation).Text;
                    break;
                default:
                    break;
            }
            param.ItemName = info.Name;

            // A Schedule value outside 0–2 keeps the halfDay label.
            var remark = halfDay;
            switch (info.Schedule)
            {
                case 0:
                    remark = halfDay;
                    break;
                case 1:
                    remark = fullDay;
                    break;
                case 2:
                    remark = nottimeConsuming;
                    break;
                default:
                    break;
            }
            param.Remark = Data.Get<StringTable>(remark).Text;
            // The sign marks entries that have not been opened yet.
            param.IsShowSign = !data.IsWatch;
            // The pass flag is copied only on the commission tab. On the record tab, param keeps
            // its default.
            if (categoryIndex == 0)
                param.IsConditionPass = data.IsConditionPass;

            if (item == null)
                return;

            item.UpdateWidget(param);
        }

        /// <summary>
        /// Fills the detail pane for the selected entry. It marks the entry as watched both locally
        /// and in GameData.Commission, then refreshes the tab notices. On the record tab, DeadLine
        /// is sent as null.
        /// </summary>
        public void UpdateIntroduction(int index)
        {
            // The index is stored before validation, so an out-of-range value stays selected.
            // ExecuteCommission and ConfirmCommission check it again.
            commissionIndex = index;
            var allCommissionInfo = sort[categoryIndex];
            if (allCommissionInfo.Count <= 0)
            {
                Debug.LogError($"Commission 的 Scroll 給出的Index出現問題, Index: {commissionIndex}");
                return;
            }
            if (commissionIndex < 0 || commissionIndex >= allCommissionInfo.Count)
            {
                Debug.LogError($"Commission 的 Scroll 給出的Index出現問題, Index: {commissionIndex}");
                return;
            }

            var data = allCommissionInfo[commissionIndex];
            // Setting IsWatch locally lets UpdateTabIsNew reflect the change right away, without
            // waiting for another OnShow.
            data.IsWatch = true;
            GameData.Commission.Watch(data.Id);

            var info = data.Item;
            var param = new CommissionIntroductionInfo();

            // 委託類型
            switch (info.Type)
            {
                case QuestType.Teacher:
                    param.CommissionType = Data.Get<StringTable>(commissionTeacher).Text;
                    break;
                case QuestType.EveryDay:
                    param.CommissionType = Data.Get<StringTable>(commissionEveryDay).Text;
                    break;
                case QuestType.Emergency:
                    param.CommissionType = Data.Get<StringTable>(commissionEmergency).Text;
                    break;
                case QuestType.Working:
                    param.CommissionType = Data.Get<StringTable>(commissionWorking).Text;
                    break;
                case QuestType.Invitation:
                    param.CommissionType = Data.Get<StringTable>(commissionInvitation).Text;
                    break;
                default:
                    break;
            }
            param.CommissionName = info.Name;
            param.Description = info.Description;

            // 舊紀錄無no date
            if (categoryIndex == 1)
                param.DeadLine = null;
            else
                param.DeadLine = info.DeadLine;

            // 委託人
            if (info.ConsignorId.IsNullOrEmpty())
            {
                // When there is no consignor, ConsignorName is left unset and only the portrait is
                // cleared.
                param.ConsignorHead = null;
            }
            else
            {
                // The portrait comes from the Npc's ExteriorId, then the Exterior's Protrait,
                // formatted into GameConfig.HalfProtraitPath. The displayed name is SurName
                // followed directly by Name.
                var npc = Game.Data.Get<Npc>(info.ConsignorId);
                var ex = GameData.Exterior[npc.ExteriorId];
                param.ConsignorHead = Resource.Load<Sprite>(string.Format(GameConfig.HalfProtraitPath, ex.Protrait));
                param.ConsignorName = ex.SurName + ex.Name;
            }

            // 時間花費 
            var remark = halfDay;
            switch (info.Schedule)
            {
                case 0:
                    remark = halfDay;
                    break;
                case 1:
                    remark = fullDay;
                    break;
                case 2:
                    remark = nottimeConsuming;
                    break;
                default:
                    break;
            }
            param.Schedule = Data.Get<StringTable>(remark).Text;

            // 條件描述
            param.PickUpConditionDescription = info.PickUpConditionDescription;

            // The reward array always has three slots, in the order Medium, Top, Special. This
            // holds whether or not the quest defines rewards.
            if (info.EvaluationReward != null)
            {
                // 評價獎勵
                var medium = info.EvaluationReward[EvaluationLevel.Medium];
                var top = info.EvaluationReward[EvaluationLevel.Top];
                var special = info.EvaluationReward[EvaluationLevel.Special];

                param.EvaluationReward = new string[3];
                param.EvaluationReward[0] = get_reward(medium);
                param.EvaluationReward[1] = get_reward(top);
                param.EvaluationReward[2] = get_reward(special);
            }
            else
            {
                // Quests without an EvaluationReward map get three empty strings, so the view
                // always receives the same shape.
                param.EvaluationReward = new string[3];
                param.EvaluationReward[0] = "";
                param.EvaluationReward[1] = "";
                param.EvaluationReward[2] = "";
            }

            UpdateTabIsNew();
            view.UpdateCommissionIntroduction(param);
        }

        /// <summary>
        /// Formats one reward as a label followed by two spaces and the count. A null reward, or a
        /// Props id that is not found, gives an empty string.
        /// </summary>
        private string get_reward(EvaluationReward reward)
        {
            string rewardStr = "";
            if (reward == null)
                return rewardStr;

            // The id "Money" is special-cased to the localized money label. For example, Count 50
            // gives "<label>  50". Every other id is looked up as a Props entry.
            if (reward.Id == "Money")
            {
                // 是金錢
                var moneyId = Data.Get<StringTable>("NurturanceProperty_Money").Text;
                rewardStr = $"{moneyId}  {reward.Count}";
            }
            else
            {
                // 是物品
                var prop = Data.Get<Props>(reward.Id);
                if (prop != null)
                {
                    // Items get the 個 counter suffix, so an item with Count 3 shows as "<name>
                    // 3個".
                    rewardStr = $"{prop.Name}  {reward.Count}個";
                }
            }
            return rewardStr;
        }


        /// <summary>
        /// Opens either the condition-fail window or the confirm window, based on the
        /// IsConditionPass value cached by UpdateCommissionBtn. Nothing is accepted here; the view
        /// calls ConfirmCommission after the user confirms.
        /// </summary>
        public void ExecuteCommission()
        {
            // 不能接取舊紀錄
            if (categoryIndex == 1)
                return;
            if (commissionIndex < 0 || commissionIndex >= sort[categoryIndex].Count)
                return;


            // This flag was last written when the row was drawn. Entries never drawn keep the
            // default true and go straight to the confirm window.
            if (!sort[categoryIndex][commissionIndex].IsConditionPass)
            {
                string text = Data.Get<StringTable>(conditionFailHintId)?.Text;
                view.OpenConditionFailWindow(text);
                return;
            }
            else
            {
                string text = Data.Get<StringTable>(confirmHintId)?.Text;
                view.OpenConfirmWindow(text);
            }
        }

        /// <summary>
        /// Accepts the selected commission. It hides the view first and then calls Execute on the
        /// manager with the Quest's Id (info.Id), not with CommissionInfo.Id.
        /// </summary>
        public void ConfirmCommission()
        {
            if (commissionIndex < 0 || commissionIndex >= sort[categoryIndex].Count)
                return;
            var data = sort[categoryIndex][commissionIndex];
            var info = data.Item;
            view.Hide();
            GameData.Commission.Execute(info.Id);
        }
    }

    /// <summary>
    /// A view-side copy of one commission. Id and Item come from the manager's data, and
    /// IsConditionPass is filled in while rows are drawn.
    /// </summary>
    public class CommissionInfo
    {
        public string Id { get; set; }
        public Quest Item { get; set; }
        public bool IsWatch { get; set; }
        /// <summary>
        /// Defaults to true, so an entry counts as passing until its row is evaluated.
        /// </summary>
        public bool IsConditionPass { get; set; } = true;
    }
}
