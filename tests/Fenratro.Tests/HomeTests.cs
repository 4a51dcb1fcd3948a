/*
 * Drives the home and school-life forms of a game loaded onto map S0605. Each test boots, sends
 * LOADING and waits for the InGame state. It then calls the forms' button handlers directly and
 * checks GameData and the message window. Message reads the message window's text and Confirm
 * clicks its Confirm button through the event system, so a test can assert a prompt and then
 * accept it.
 */
using Fenratro.Data;
using Fenratro.FSM.Main;
using Fenratro.UI;
using UnityEngine.EventSystems;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// The home menu and school-life forms, opened through Game.UI and the managers of the new game's
    /// GameData, driven through the methods their buttons call.
    /// </summary>
    public class HomeTests
    {
        /// <summary>Boots the game and loads the school gate, as a new game does, until the main machine is in game.</summary>
        private static GameData StartGame()
        {
            GameBoot.Start(5);
            Game.FSM.SendEvent("LOADING", new LoadingEventArgs { MapId = "S0605", LoadType = LoadType.Default });
            // At most 600 frames are run; if InGame is never reached the data is returned anyway
            // and the test's own assertions fail.
            for (int i = 0; i < 600 && !(Game.FSM.enabledState is InGame); i++) GameBoot.Run(1);
            return Game.GameData;
        }

        private static string Message() => Game.UI.Get<UIMessageWindow>().transform.Find("Message").GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>
        /// EventSystem.Click returning false means the Confirm button could not be clicked, which
        /// fails the test here rather than later.
        /// </summary>
        private static void Confirm() => Assert.True(EventSystem.Click(Game.UI.Get<UIMessageWindow>().transform.Find("Confirm").gameObject));

        [Fact]
        public void ChoosingAnElectiveMakesItTheCurrentCourse()
        {
            GameData data = StartGame();

            data.Elective.OpenUIElective();
            var form = Game.UI.Get<UIElective>();
            // No OnCourseBtnIsOn call comes first, so the course taken is the one the form selects
            // when opened, expected to be ec0101.
            form.OnCourseBtnPressed();
            Assert.Equal("Take the course Sword Basics?", Message());
            Confirm();

            Assert.Equal("ec0101", data.Elective.Id);
            Assert.Contains("ec0101", data.Elective.Triggered);
            // Confirming also closes the elective form.
            Assert.False(form.gameObject.activeSelf);
        }

        [Fact]
        public void TakingACommissionStartsItsQuest()
        {
            GameData data = StartGame();

            UICommission form = data.Commission.OpenUICommission();
            form.OnCommissionBtnPressed();
            Confirm();

            Assert.Contains("q_fm2_01", data.Quest.InProgress);
            Assert.False(form.gameObject.activeSelf);
        }

        [Fact]
        public void EquippingAWeaponFromTheHomeMenuTakesItFromTheInventory()
        {
            GameData data = StartGame();
            // The sword is added first so the inventory window has it to offer; equipping is
            // expected to remove it, leaving a count of 0.
            data.Inventory.Add("p_fm2_sword");

            UIHome home = Game.UI.Open<UIHome>();
            home.OpenForm(4);
            home.OpenForm(2);
            Game.UI.Get<UIEquip>().OnWeaponBtnPressed();
            Game.UI.Get<UIInventoryWindow>().OnPropsBtnPressed();

            Assert.Equal("p_fm2_sword", data.Character[GameConfig.Player].Equip.GetEquip(EquipType.Weapon).Id);
            Assert.Equal(0, data.Inventory.PropsCount("p_fm2_sword"));
        }

        [Fact]
        public void AHealingSkillIsChosenFromTheHomeMenuWithoutAWeapon()
        {
            GameData data = StartGame();
            CharacterInfoData player = data.Character[GameConfig.Player];
            // The player starts with no weapon, and the healing skill is expected to go into
            // Skill01 anyway.
            Assert.Null(player.Equip.GetEquip(EquipType.Weapon));
            player.LearnSkill("btl_mend");

            Game.UI.Open<UIHome>().OpenForm(1);
            Game.UI.Get<UIMartialArts>().OnSkillsBtnPressed();
            // The skills button must open UIMartialArtsWindow before that window's own button can
            // be pressed.
            Assert.NotNull(Game.UI.Get<UIMartialArtsWindow>());
            Game.UI.Get<UIMartialArtsWindow>().OnMartialArtsBtnPressed();

            Assert.Equal("btl_mend", player.GetSkill(SkillColumn.Skill01)?.Id);
        }

        [Fact]
        public void UsingAMedicineFromTheHomeMenuHealsAndSpendsIt()
        {
            GameData data = StartGame();
            CharacterInfoData player = data.Character[GameConfig.Player];
            player.HP = 20;
            data.Inventory.Add("p_fm2_pill");

            Game.UI.Open<UIHome>().OpenForm(3);
            Game.UI.Get<UIMedicine>().OnPropsBtnPressed();
            Assert.EndsWith("with Healing Pill?", Message());
            Confirm();

            // HP goes from 20 to 70, a heal of 50, and the single pill is spent.
            Assert.Equal(70, player.HP);
            Assert.Equal(0, data.Inventory.PropsCount("p_fm2_pill"));
        }

        [Fact]
        public void WithoutEnoughMoneyACourseOrCommissionIsRefused()
        {
            GameData data = StartGame();

            data.Elective.OpenUIElective();
            var elective = Game.UI.Get<UIElective>();
            elective.OnCourseBtnIsOn(1, true);
            elective.OnCourseBtnPressed();
            Assert.Equal("You don't meet the course's condition.", Message());
            Confirm();
            // A refused course leaves Elective.Id null, as no course was taken.
            Assert.Null(data.Elective.Id);

            UICommission commission = data.Commission.OpenUICommission();
            commission.OnCommissionBtnIsOn(1, true);
            commission.OnCommissionBtnPressed();
            Assert.Equal("You don't meet the commission's condition.", Message());
            Confirm();
            Assert.DoesNotContain("q_fm2_02", data.Quest.InProgress);

            // With Money at 100 the same commission at index 1 passes; before the retry the form
            // is hidden and opened again, and its entry is selected anew.
            data.Money = 100;
            commission.Hide();
            commission = data.Commission.OpenUICommission();
            commission.OnCommissionBtnIsOn(1, true);
            commission.OnCommissionBtnPressed();
            Confirm();
            Assert.Contains("q_fm2_02", data.Quest.InProgress);
        }

        [Fact]
        public void AnItemThatCantBeUsedHereIsRefused()
        {
            GameData data = StartGame();
            CharacterInfoData player = data.Character[GameConfig.Player];
            player.HP = 20;
            data.Inventory.Add("p_fm2_powder");

            UIHome home = Game.UI.Open<UIHome>();
            home.OpenForm(3);
            Game.UI.Get<UIMedicine>().OnPropsBtnPressed();
            Assert.Equal("That can't be used now.", Message());
            Confirm();
            // After the refusal both HP and the powder count are unchanged.
            Assert.Equal(20, player.HP);
            Assert.Equal(1, data.Inventory.PropsCount("p_fm2_powder"));

            home.OpenForm(2);
            Game.UI.Get<UIEquip>().OnWeaponBtnPressed();
            Assert.Equal("You have nothing of that kind.", Message());
            // With no weapon in the inventory the equip button shows a message instead of opening
            // the inventory window, so Get finds none.
            Assert.Null(Game.UI.Get<UIInventoryWindow>());
        }
    }
}
