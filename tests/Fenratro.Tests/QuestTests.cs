/*
 * Plays quests from a new game at the school gate by clicking event cubes and form buttons. It
 * then checks the quest manager, the main state and the texts shown in forms and prompts. Text
 * reads the Text component of a form's child, and NewGame boots to the main menu and starts a new
 * game.
 */
using Fenratro.Features;
using Fenratro.UI;
using UnityEngine;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// Commissions past the first, a quest chain moved on by an event cube, and an event cube's
    /// player enter and leave flows, each from a new game at the school gate.
    /// </summary>
    public class QuestTests
    {
        private static string Text(Component form, string path) => form.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        private static void NewGame()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
        }

        [Fact]
        public void ACommissionPastTheFirstPlaysItsCinematicAndReturnsToFreeRoam()
        {
            NewGame();
            GameBoot.ClickEntity("ec_school_commission");
            UICommission form = Game.UI.Get<UICommission>();
            // Commission index 2 is selected before pressing, so the quest taken is qc001 and its
            // cinematic starts at once.
            form.OnCommissionBtnIsOn(2, true);
            form.OnCommissionBtnPressed();
            GameBoot.Click(Game.UI.Get<UIMessageWindow>(), "Confirm");

            Assert.Contains("qc001", Game.GameData.Quest.InProgress);
            Assert.Equal("InCinematic", GameBoot.State);
            // Up to 600 frames are allowed for the cinematic to end and free roam to return.
            GameBoot.RunUntil("InGame", 600);
            Assert.Equal("InGame", GameBoot.State);
        }

        [Fact]
        public void TheHallDoorMovesTheQuestOnToTheNextThenFinishesIt()
        {
            UIQuest form = StoryTests.StartQuest();

            GameBoot.ClickEntity("ec_story_next");
            // The first click of the cube replaces the quest with q_story_02; the second click of
            // the same cube passes it.
            Assert.Equal("q_story_02", Game.GameData.Quest.InProgress[0]);
            Assert.Equal("Enter the hall", Text(form, "Name"));

            GameBoot.ClickEntity("ec_story_next");
            Assert.Contains("q_story_02", Game.GameData.Quest.Passed);
            Assert.Equal(Fenratro.Manager.QuestManager.QuestKind.None, Game.GameData.Quest.TrackedKind);
            // With nothing tracked, the quest form is hidden.
            Assert.False(form.isActiveAndEnabled);
            Assert.Contains(Object.FindObjectOfType<UIPromptMessage>().GetComponentsInChildren<UnityEngine.UI.Text>(), x => x.text == "Quest complete: Enter the hall");
        }

        [Fact]
        public void MovingTheQuestOnPromptsItsUpdate()
        {
            StoryTests.StartQuest();

            GameBoot.ClickEntity("ec_story_next");
            Assert.Contains(Object.FindObjectOfType<UIPromptMessage>().GetComponentsInChildren<UnityEngine.UI.Text>(), x => x.text == "Quest updated: Meet the teacher");
        }

        [Fact]
        public void WalkingIntoAndOutOfTheWindChimesBandRunsItsEnterAndLeaveFlows()
        {
            NewGame();
            Transform player = Game.EntityManager.GetComponent<ObjectComponent>(GameConfig.Player).Model.transform;

            // The first position is expected inside the chime band and the second outside it; ten
            // frames let the enter and leave flows show their talk.
            player.localPosition = new Vector3(-8, 0, 15);
            GameBoot.Run(10);
            UITalk talk = Object.FindObjectOfType<UITalk>();
            Assert.Equal("A wind chime rings on the north wall as you come near.", Text(talk, "Message/Text"));
            // Clicking the message moves the enter talk on before the player walks out.
            GameBoot.Click(talk, "Message");

            player.localPosition = new Vector3(-8, 0, 9);
            GameBoot.Run(10);
            Assert.Equal("Behind you the wind chime falls silent.", Text(talk, "Message/Text"));
        }
    }
}
