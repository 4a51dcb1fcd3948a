/*
 * Tracks quest progress with one main and one side quest id in InProgress, the kind being tracked,
 * and the list of passed ids, raising property-change notifications. Start looks up a quest and
 * picks the first acceptable one along its FailQuest chain. It then places that quest in the main
 * or side slot and shows a start message. NextOrEnd marks the tracked quest as passed, then either
 * moves the slot to the accepted next quest or clears the slot and falls back to another tracked
 * kind. IsTriggered stops a quest from being taken while it is in progress or, unless repeatable,
 * after it is passed.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Data;
using Fenratro.Resource;
using Fenratro.UI;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fenratro.Manager
{
    /// <summary>
    /// 主線任務只會推進, 沒有開放玩家自行接取, 一次只會有一個任務追蹤
    /// 支線任務有主動任務&被動任務, 被動任務會自動接取, 所以一次可能會有多個任務互相追蹤
    /// </summary>
    public class QuestManager : PropertyChangedHandler
    {
        [JsonIgnore] [MessagePack.IgnoreMember] public IDataProvider Data => Game.Data;

        [JsonIgnore] [MessagePack.IgnoreMember] public UIManager UI => Game.UI;

        /// <summary>
        /// 主線任務Id
        /// 支線任務Id
        /// </summary>
        private string[] inProgress = new string[2];

        public QuestKind TrackedKind
        {
            get { return trackedKind; }
            set
            {
                if (trackedKind == value)
                    return;
                trackedKind = value;
                NotifyPropertyChanged("TrackedKind");
            }
        }

        private QuestKind trackedKind = QuestKind.None;

        public string[] InProgress
        {
            get { return inProgress; }
            // Start and NextOrEnd write array elements in place, which bypasses this setter, so
            // they raise their own notifications.
            set
            {
                inProgress = value;
                NotifyPropertyChanged("InProgress");
            }
        }

        private List<string> passed = new List<string>();

        public List<string> Passed
        {
            get { return passed; }
            set
            {
                // Only a new list reference notifies; Passed.Add does not.
                if (passed == value)
                    return;
                passed = value;
                NotifyPropertyChanged("Passed");
            }
        }

        public void Start(string id)
        {
            // A quest already in progress, or passed and not repeatable, is ignored.
            if (id.IsNullOrEmpty() || IsTriggered(id))
            {
                return;
            }

            var item = Data.Get<Quest>(id);

            if (item == null)
            {
                Logger.LogError($"任務不存在 ID : {id}");
                return;
            }

            // CheckQuestCondition can return a different quest from the FailQuest chain, so that
            // quest's id is checked for triggering again.
            Quest quest = item != null ? CheckQuestCondition(item) : null;
            if (quest != null)
            {
                if (IsTriggered(quest.Id))
                {
                    Logger.LogError($"不重複接取相同的任務 : {quest.Id}");
                    return;
                }

                // Quest types not listed below keep the current TrackedKind.
                QuestKind kind = TrackedKind;
                switch (quest.Type)
                {
                    case QuestType.Main:
                    {
                        kind = QuestKind.Main;
                    }
                        break;
                    case QuestType.Community:
                    case QuestType.Teacher:
                    case QuestType.EveryDay:
                    case QuestType.Emergency:
                    case QuestType.Working:
                    case QuestType.Invitation:
                    {
                        kind = QuestKind.Side;
                    }
                        break;
                }
                // The clamp keeps the written slot index within 0 to 1.
                int index = Mathf.Clamp((int) kind, 0, (int) QuestKind.Side);

                // A slot that already holds a quest blocks a new quest of the same kind until the
                // earlier one ends.
                if (!InProgress[(int) kind].IsNullOrEmpty())
                {
                    Logger.Log($"前一個{EnumDisplayName.GetEnumDisplayName(typeof(QuestKind), kind.ToString())}任務沒有完成, 不會進行下一個任務");
                    return;
                }

                TrackedKind = kind;
                InProgress[index] = quest.Id;

                // The start text is a format string from the StringTable, with the quest name
                // filled into it.
                string stringValue = Game.Data.Get<StringTable>("Mission001_MissionStart").Text;
                stringValue = string.Format(stringValue, $"{quest.Name}");
                Game.UI.AddMessage(stringValue, UIPromptMessage.PromptType.Normal);
                NotifyPropertyChanged("Start");

            }
        }

        /// <summary>
        /// -> Next = Event, In Progcess dose not change
        /// -> Next = Quest, In Progcess changes
        /// <para>
        /// END = Next = null,
        /// </para>
        /// </summary>
        public void NextOrEnd()
        {
            if (TrackedKind == QuestKind.None)
            {
                Logger.LogError($"現在追蹤中的任務為None, 不知道要怎麼推進到下一個");
                return;
            }

            // Progress needs a tracked kind whose slot holds a quest id; otherwise there is
            // nothing to advance.
            string trackedQuest = InProgress[(int) TrackedKind];
            if (trackedQuest.IsNullOrEmpty())
                return;

            Quest passedQuest = Data.Get<Quest>(trackedQuest);
            // The finished quest is recorded once in Passed before the next step is chosen.
            if (!Passed.Contains(trackedQuest))
                Passed.Add(passedQuest.Id);

            // The next quest also goes through CheckQuestCondition, so a quest from its FailQuest
            // chain may be taken instead. Null ends the chain.
            Quest quest = passedQuest.NextQuest != null ? CheckQuestCondition(passedQuest.NextQuest) : null;
            if (quest != null)
            {
                if (IsTriggered(quest.Id))
                {
                    Logger.LogError($"不重複接取相同的任務 : {quest.Id}");
                    return;
                }

                int index = Mathf.Clamp((int) TrackedKind, 0, (int) QuestKind.Side);
                // The update message names the quest just passed, not the new one.
                if (InProgress[index] != quest.Id)
                {
                    InProgress[index] = quest.Id;
                   
                    string stringValue = Game.Data.Get<StringTable>("Mission002_MissionUpdate").Text;
                    stringValue = string.Format(stringValue, $"{passedQuest.Name}");
                    Game.UI.AddMessage(stringValue, UIPromptMessage.PromptType.Normal);
                    NotifyPropertyChanged("NextOrEnd");
                }
            }
            else
            {
                InProgress[(int) TrackedKind] = string.Empty;
                // Ending a side quest falls back to Main when the main slot is filled, otherwise
                // to None. Ending a main quest always gives None. Example: main "q1" in progress
                // and the side quest ends gives Main.
                if (TrackedKind == QuestKind.Side)
                    TrackedKind = (QuestKind) (InProgress[(int) QuestKind.Main].IsNullOrEmpty() ? (int) QuestKind.None : (int) QuestKind.Main);
                else
                    TrackedKind = QuestKind.None;

                NotifyPropertyChanged("NextOrEnd");
              
                // The completion message appears only for quests flagged IsShowHint.
                if (passedQuest.IsShowHint)
                {
                    string stringValue = Game.Data.Get<StringTable>("Mission003_MissionComplete").Text;
                    stringValue = string.Format(stringValue, $"{passedQuest.Name}");
                    Game.UI.AddMessage(stringValue, UIPromptMessage.PromptType.Normal);
                }
            }
        }

        public bool IsTriggered(string id)
        {
            if (IsInProgress(id))
                return true;

            if (IsPassed(id))
                return true;

            return false;
        }

        public bool IsInProgress(string id)
        {
            return inProgress.Contains(id);
        }

        public bool IsPassed(string id)
        {
            // A repeatable quest never counts as passed, so it can be started again once it leaves
            // its slot.
            var quest = Data.Get<Quest>(id);
            if (quest != null)
            {
                if (quest.IsRepeat)
                    return false;
            }

            return passed.Contains(id);
        }

        /// <summary>
        /// 檢視該任務連鎖中, 能符合條件接取任務, 包本身與他的FailQuest
        /// </summary>
        /// <param name="item">任務本身</param>
        /// <returns>null or 符合接取條件的任務</returns>
        private Quest CheckQuestCondition(Quest item)
        {
            // Walks the FailQuest chain and returns the first quest whose PickUpCondition is
            // absent or true, or null when none qualifies. The 500-step cap stops a cyclic chain
            // from looping forever.
            int times = 0;

            Quest checkQuest = item;
            Quest completeQuest = null;

            while (checkQuest != null)
            {
                times++;
                if (times > 500)
                {
                    Logger.Log("卡在判斷任務條件的迴圈中.....", Logger.LogLevel.DEBUG);
                    break;
                }

                var quest = checkQuest;
                if (quest == null)
                    break;

                bool show = quest.PickUpCondition == null || quest.PickUpCondition.GetValue<bool>();
                if (show)
                {
                    completeQuest = checkQuest;
                    break;
                }

                checkQuest = checkQuest.FailQuest;
            }

            return completeQuest;
        }

        public QuestType GetQuestType(string id)
        {
            if (id.IsNullOrEmpty())
                return QuestType.None;

            // The id is assumed to exist in the quest data.
            return this.Data.Get<Quest>(id).Type;
        }

        /// <summary>
        /// 獲得當前進度的任務名字
        /// </summary>
        public string GetQuestName()
        {
            // Returns an empty string when nothing is tracked or the tracked id has no quest
            // entry.
            int index = (int) QuestKind.None;
            string trackedQuest = string.Empty;
            if (trackedKind != QuestKind.None)
            {
                index = (int) trackedKind;
                var quest = this.Data.Get<Quest>(InProgress[index]);
                if (quest != null)
                {
                    trackedQuest = quest.Name;
                }
            }
            return trackedQuest;
        }

        public int GetCompleteQuestCount(string id)
        {
            // Counts passed ids that contain id as a substring. For example "Side01" counts both
            // "Side01_01" and "Side01_02", giving 2.
            List<string> CompleteQuest = Passed.FindAll((x) => x.Contains(id));
            if (CompleteQuest != null)
                return CompleteQuest.Count;
            return 0;
        }

        /// <summary>
        /// Main = 0 and Side = 1 double as InProgress indices. None = 2 lies outside the array, so
        /// callers check for it first.
        /// </summary>
        public enum QuestKind
        {
            Main,
            Side,
            None
        }

    }
}
