/*
 * Drives the school's teacher report and party preparation forms through the event cubes, the
 * actions behind them and the forms' buttons, then checks the game data each leaves behind. Each
 * test first boots to the main menu and starts a new game, so money, inventory and party begin
 * from the new-game state. After each open, the form is looked up again through Game.UI.Get.
 */
using System.Collections.Generic;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;
using UnityEngine;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// The school's evaluation and party preparation, reached as the school's event cubes reach them
    /// (their click runs OpenUIEvaluationAction / OpenUIAdjustmentAction), driven through the forms' buttons.
    /// </summary>
    public class SchoolTests
    {
        /// <summary>
        /// Reads the Text label at a transform path under a form; Find returns null for a wrong
        /// path, so a renamed child fails the test with a null reference instead of an assert.
        /// </summary>
        private static string Text(Component form, string path) => form.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        private static UIMessageWindow Window => Game.UI.Get<UIMessageWindow>();

        [Fact]
        public void TheTeachersReportSetsItsPointsAndGivesTheRewardOfTheLevelReached()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            GameData data = Game.GameData;

            GameBoot.ClickEntity("ec_school_evaluation");
            var form = Game.UI.Get<UIEvaluation>();
            Assert.Equal("First month at school", Text(form, "Title"));
            Assert.Equal(new[] { true, true, false }, data.Evaluation["school_eval"].Results);
            // two of three points: the Top level, two Healing Pills; no money
            Assert.Equal(2, data.Inventory.PropsCount("p_fm2_pill"));
            Assert.Equal(0, data.Money);

            // Confirm only closes the form; the reward was already given when it opened, as the
            // asserts above show.
            GameBoot.Click(form, "Confirm", 0);
            Assert.False(form.gameObject.activeSelf);
        }

        [Fact]
        public void TheReportsLevelIsMediumBelowHalfThePointsAndSpecialWithAll()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            GameData data = Game.GameData;

            // Opened straight after a new game, without the cube's flow, the report scores below
            // half its points and gives the Medium reward of 50 money.
            data.Evaluation.OpenUIEvaluation("school_eval", "");
            Assert.Equal(50, data.Money);

            // Setting all three points and opening again gives the Special reward: money goes from
            // 50 to 350, so that level adds 300 and no pills.
            foreach (EvaluationPoint point in new[] { EvaluationPoint.A, EvaluationPoint.B, EvaluationPoint.C })
                new SetEvaluationAction { id = "school_eval", evaluationPoint = point }.GetValue();
            data.Evaluation.OpenUIEvaluation("school_eval", "");
            Assert.Equal(350, data.Money);
            Assert.Equal(0, data.Inventory.PropsCount("p_fm2_pill"));
        }

        [Fact]
        public void SettingOutFromThePartyPreparationMakesThePartyFromItsSlots()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            GameData data = Game.GameData;
            // A new game's party is the player alone.
            Assert.Equal(new[] { GameConfig.Player }, data.Party);

            GameBoot.ClickEntity("ec_school_party");
            var form = Game.UI.Get<UIAdjustment>();
            Assert.Equal("Party: 2 to 3 members", Text(form, "MemberLimit"));
            Assert.Equal("WangShou", Text(form, "Protraits/1/Name"));
            // the open slot: the community list, where the cube made the schoolmate a social target
            GameBoot.Click(form, "Protraits/2", 0);
            // Picking community row 0 closes the list and puts the schoolmate into slot 2.
            GameBoot.Click(form, "Community/Content/0", 0);
            Assert.False(form.transform.Find("Community").gameObject.activeSelf);
            Assert.Equal("ZhaoLin", Text(form, "Protraits/2/Name"));
            GameBoot.Click(form, "Submit", 0);
            Assert.Equal("Set out with this party?", Text(Window, "Message"));
            GameBoot.Click(Window, "Confirm", 0);

            // The party follows slot order: the player, then the gatekeeper from slot 1, then the
            // schoolmate picked for slot 2.
            Assert.Equal(new[] { GameConfig.Player, "npc_gate", "in0102" }, data.Party);
            Assert.False(form.gameObject.activeSelf);
        }

        [Fact]
        public void SettingOutShortOfTheLeastMembersIsRefusedAndARequiredMemberKeepsHisSlot()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            GameData data = Game.GameData;
            // Registers a test Adjustment row that needs exactly two members and has no required
            // or barred members, so submitting checks only the count.
            Game.Data.Get<Adjustment>()["school_duo"] = new Adjustment { Id = "school_duo", MinPartyCount = 2, MaxPartyCount = 2, MustMember = new List<string>(), ProhibitMember = new List<string>() };

            new OpenUIAdjustmentAction { AdjustmentId = "school_duo" }.GetValue();
            var form = Game.UI.Get<UIAdjustment>();
            GameBoot.Click(form, "Submit", 0);
            // With only the player chosen, the party is one short of MinPartyCount 2, hence "1
            // more"; confirming the message leaves the form open and the party unchanged.
            Assert.Equal("Choose 1 more member(s).", Text(Window, "Message"));
            GameBoot.Click(Window, "Confirm", 0);
            Assert.True(form.gameObject.activeSelf);
            Assert.Equal(new[] { GameConfig.Player }, data.Party);

            // the required gatekeeper's slot takes no click; an open slot turns the form to the community list
            new OpenUIAdjustmentAction { AdjustmentId = "school_adj" }.GetValue();
            GameBoot.Click(form, "Protraits/1", 0);
            // Selectable still enabled means the required slot ignored the click; slot 2 disables
            // it while the community list is open.
            Assert.True(form.Selectable.enabled);
            GameBoot.Click(form, "Protraits/2", 0);
            Assert.False(form.Selectable.enabled);
        }
    }
}
