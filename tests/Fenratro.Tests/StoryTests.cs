using Fenratro.UI;
using UnityEngine;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// The story's event cubes in the school gate (src/Resources EventCube rows ec_story_*): a quest
    /// started by a cube's flow shown in the resident quest form, and an ending from ProcessAction
    /// back to the main menu.
    /// </summary>
    public class StoryTests
    {
        /// <summary>The quest cube starts its quest and shows its letter; back in the world the quest form shows the quest.</summary>
        internal static UIQuest StartQuest()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            GameBoot.ClickEntity("ec_story_quest");
            GameBoot.Click(Object.FindObjectOfType<UITalk>(), "Message");
            Assert.Equal("InGame", GameBoot.State);
            return Game.UI.Get<UIQuest>();
        }

        private static bool Shown(UIQuest form) => form.isActiveAndEnabled && form.transform.Find("Name").gameObject.activeSelf;

        [Fact]
        public void AQuestStartedByAnEventCubeShowsInTheQuestForm()
        {
            UIQuest form = StartQuest();

            Assert.Equal("q_story_01", Game.GameData.Quest.InProgress[0]);
            Assert.True(Shown(form));
            Assert.Equal("Meet the teacher", form.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Go to the hall.", form.transform.Find("Description").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void TheQuestFormFoldsOpensAgainAndHidesWhenTheQuestEnds()
        {
            UIQuest form = StartQuest();

            GameBoot.Click(form, "CloseBtn");
            Assert.False(Shown(form));
            GameBoot.Click(form, "OpenBtn");
            Assert.True(Shown(form));
            Assert.False(form.isLock);
            GameBoot.Click(form, "CloseBtn");
            Assert.False(Shown(form));

            Game.GameData.Quest.NextOrEnd();
            Game.GameData.Quest.NextOrEnd();
            Assert.False(form.isActiveAndEnabled);
            Assert.Contains("q_story_01", Game.GameData.Quest.Passed);
        }

        [Fact]
        public void AnEndingEventCubeShowsItsEndingThenReturnsToTheMainMenuWithANewGame()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            Game.GameData.Money = 50;

            GameBoot.ClickEntity("ec_story_end");
            Assert.Equal("EndGame", GameBoot.State);
            UIEnding form = Game.UI.Get<UIEnding>();
            Assert.Equal("The End", form.transform.Find("story_end(Clone)/Title").GetComponent<UnityEngine.UI.Text>().text);

            // The first click marks the one ending the last; the next one finishes.
            GameBoot.Click(form, "story_end(Clone)/Block");
            Assert.Equal("EndGame", GameBoot.State);
            GameBoot.Click(form, "story_end(Clone)/Block");
            GameBoot.RunUntil("MainMenu", 600);

            Assert.Equal("MainMenu", GameBoot.State);
            Assert.NotNull(Object.FindObjectOfType<UIMain>());
            Assert.Equal(0, Game.GameData.Money);
            Assert.Null(Game.EntityManager.GetPlayerEntity());
        }
    }
}
