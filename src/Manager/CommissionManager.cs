/*
 * Builds and tracks commissions, which are quests of five types, for the commission UI.
 * Initialization wraps each matching quest in a CommissionData and keeps existing entries, so
 * their watched flag survives. The getters split entries into open ones and passed ones. An open
 * entry must be unpassed and its show condition must hold. Watched flags drive HadNewCommission,
 * and Execute starts the quest and its cinematic.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Data;
using System;
using Fenratro.UI;
using Newtonsoft.Json;
using MessagePack;
using Fenratro.Flow;

namespace Fenratro.Manager
{
    public class CommissionManager
    {
        /// <summary>
        /// Entries already in this list keep their IsWatch flag when Initialization runs again.
        /// </summary>
        public List<CommissionData> CommissionDatas = new List<CommissionData>();

        [IgnoreMember]
        [JsonIgnore]
        public IDataProvider Data
        {
            get { return Game.Data; }
        }

        [IgnoreMember]
        [JsonIgnore]
        public UIManager UI
        {
            get { return Game.UI; }
        }

        [IgnoreMember]
        [JsonIgnore]
        public QuestManager Quest
        {
            get { return Game.GameData.Quest; }
        }

        /// <summary>
        /// This flag is not serialized, so after a load the list is merged with quest data again on
        /// first access.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public bool IsInitialization = false;

        /// <summary>
        /// Returns a new list on each call. Entries whose quest is passed, or whose show condition
        /// evaluates to false, are left out.
        /// </summary>
        public List<CommissionData> GetCommissionDatas() {
            if (!IsInitialization)
            {
                Initialization();
            }

            List<CommissionData> list = new List<CommissionData>();

            for (int i = 0; i < CommissionDatas.Count; i++)
            {
                CommissionData item = CommissionDatas[i];
                if (Quest.IsPassed(item.Id))
                    continue;
                if (!item.Item.ShowCondition.GetValue<bool>())
                    continue;

                list.Add(item);
            }

            return list;
        }

        public List<CommissionData> GetPassedCommission() {
            if (!IsInitialization)
                Initialization();

            List<CommissionData> list = new List<CommissionData>();

            for (int i = 0; i < CommissionDatas.Count; i++)
            {
                CommissionData item = CommissionDatas[i];
                if (Quest.IsPassed(item.Id)) {
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Unknown ids are ignored. Since this does not initialize, only entries already in the
        /// list can be marked.
        /// </summary>
        public void Watch(string Id)
        {
            CommissionData item = CommissionDatas.Find(x => x.Id == Id);
            if (item != null)
                item.IsWatch = true;
        }

        /// <summary>
        /// Counts unwatched entries in both the open and passed lists, so a passed commission that
        /// has not been viewed still counts as new. Both getters initialize on demand.
        /// </summary>
        public bool HadNewCommission() {
            List<CommissionData> list = GetCommissionDatas().Where(x => !x.IsWatch).ToList();
            List<CommissionData> passedList = GetPassedCommission().Where(x => !x.IsWatch).ToList();

            int newCount = list.Count + passedList.Count;
            if (newCount > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Quest data is read on every call. Existing entries, matched by Id, are not updated, so
        /// repeated calls add only quests not yet listed.
        /// </summary>
        public void Initialization() {
            List<Data.Quest> list = Data.Get<Data.Quest>().Values.ToList();
            List<Data.Quest> quests = list.FindAll(x => x.Type == QuestType.Teacher
            || x.Type == QuestType.EveryDay || x.Type == QuestType.Emergency
            || x.Type == QuestType.Working || x.Type == QuestType.Invitation);

            for (int i = 0; i < quests.Count; i++) {
                Data.Quest quest = quests[i];
                string id = quest.Id;
                CommissionData cd = CommissionDatas.Find(x => x.Id == id);
                if (cd == null)
                {
                    cd = new CommissionData();
                    cd.Id = id;
                    cd.Item = quest;
                    CommissionDatas.Add(cd);
                }
            }

            IsInitialization = true;
        }

        /// <summary>
        /// Starts the quest, then runs the cinematic whose id is the quest id with every 'q'
        /// replaced by 'm'. For example, q101 becomes m101.
        /// </summary>
        public void Execute(string id)
        {
            Quest.Start(id);

            RunCinematicAction act = new RunCinematicAction();
            act.cinematicId = id.Replace('q', 'm');
            act.GetValue();
        }

        public UICommission OpenUICommission()
        {
            return UI.Open<UICommission>();
        }
    }
}
