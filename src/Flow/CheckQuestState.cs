/*
 * Quest conditions for the flow editor: CheckQuestState tests one quest id against a chosen state
 * through the game's quest data, and CheckCompleteQuestCount compares a completed-quest count from
 * that data using Comparator. Both return false outside play mode.
 */
using Fenratro.Utility;

namespace Fenratro.Flow
{

    [Description("條件/檢查任務狀態")]
    [MenuOrder(1140)]
    public class CheckQuestState : ConditionNode
    {
        public enum QuestState
        {
            [DisplayName("沒觸發過")]
            NoTriggered,
            [DisplayName("觸發過")]
            Triggered,
            [DisplayName("進行中")]
            InProgress,
            [DisplayName("成功")]
            Passed,
        }

        [InputField("任務狀態", true)]
        public QuestState state;

        [InputField("任務編號", true)]
        public string id;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            var questManager = Game.GameData.Quest;
            switch (state)
            {
                case QuestState.NoTriggered:
                    // NoTriggered is the plain negation of IsTriggered, so it is true for any id
                    // that query rejects.
                    return !questManager.IsTriggered(id);

                case QuestState.Triggered:
                    return questManager.IsTriggered(id);

                case QuestState.InProgress:
                    return questManager.IsInProgress(id);

                case QuestState.Passed:
                    return questManager.IsPassed(id);
            }

            // Reached only for a state value outside the four named members, and such a value
            // passes.
            return true;
        }

        public override string ToString()
        {
            var questStateStr = EnumDisplayName.GetEnumDisplayName(typeof(QuestState), state.ToString());
            return $"檢查任務: {id}, 是否為 {questStateStr}";
        }
    }

    [Description("條件/檢查完成任務數量")]
    [MenuOrder(1150)]
    public class CheckCompleteQuestCount : Comparator
    {
        [InputField("比較字串", true)]
        public string id;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            // id is handed to GetCompleteQuestCount as given, and the returned count goes straight
            // to Execute.
            int count = Game.GameData.Quest.GetCompleteQuestCount(id);
            return Execute(count);
        }

        public override string ToString()
        {
            return $"檢查傳書數量 {base.ToString()}";
        }
    }
}
