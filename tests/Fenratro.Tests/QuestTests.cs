using Fenratro.Features;
using Fenratro.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// Commissions past the first, a quest chain moved on by an event cube, and an event cube's
    /// player enter and leave flows, each from a new game at the school gate.
    /// </summary>
    public class QuestTests
    {
        private static void Click(Component form, string path)
        {
            Assert.True(EventSystem.Click(form.transform.Find(path).gameObject));
            GameBoot.Run(30);
        }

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
            form.OnCommissionBtnIsOn(2, true);
            form.OnCommissionBtnPressed();
            Click(Game.UI.Get<UIMessageWindow>(), "Confirm");

            Assert.Contains("qc001", Game.GameData.Quest.InProgress);
            Assert.Equal("InCinematic", GameBoot.State);
            GameBoot.RunUntil("InGame", 600);
            Assert.Equal("InGame", GameBoot.State);
        }
    }
}
