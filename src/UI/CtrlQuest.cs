/*
 * Keeps the quest view's tracked-quest display in step with GameData.Quest. RegisteredView
 * subscribes to its property changes and draws once straight away, and UnRegisteredView
 * unsubscribes. Every change redraws from the manager's current state.
 */
using Fenratro;
using Fenratro.Data;
using System;
using System.ComponentModel;

namespace Fenratro.UI
{
    public class CtrlQuest : CtrlFrom
    {
        private UIQuest view;

        public CtrlQuest(UIQuest view)
        {
            this.view = view;
        }

        public void RegisteredView()
        {
            GameData.Quest.PropertyChanged += Quest_PropertyChanged;
            // Invokes the handler directly so the view shows the current tracked quest without
            // waiting for a change.
            Quest_PropertyChanged(GameData.Quest, new PropertyChangedEventArgs(nameof(Fenratro.Manager.QuestManager.TrackedKind)));

        }

        public void UnRegisteredView()
        {
            GameData.Quest.PropertyChanged -= Quest_PropertyChanged;
        }

        /// <summary>
        /// Ignores the property name and rebuilds from scratch. With no tracked kind, the view gets
        /// the None index and empty texts. Otherwise the quest id is taken from InProgress at the
        /// kind's integer value, and an unknown quest still sends that index with empty texts.
        /// </summary>
        private void Quest_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is Fenratro.Manager.QuestManager questManager))
                return;

            int index = (int)Fenratro.Manager.QuestManager.QuestKind.None;
            string title = String.Empty;
            string brief = String.Empty;

            if (questManager.TrackedKind != Fenratro.Manager.QuestManager.QuestKind.None)
            {
                index = (int)questManager.TrackedKind;
                var quest = Data.Get<Quest>(questManager.InProgress[index]);
                if(quest != null)
                {
                    title = quest.Name;
                    brief = quest.Brief;
                }
            }

            view.SetTrackedQuest(index,title,brief);
        }
    }
}
