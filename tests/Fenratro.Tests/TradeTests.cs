/*
 * Opens the shop, pawnshop, forge, alchemy and reading forms in a started game, drives them with
 * the player's clicks, then checks money and held counts. Boot starts the game, waits for the main
 * camera and only then sets the money. The helpers read the shared message window, press its
 * Confirm and count a held item, treating an absent inventory entry as zero. Most actions here end
 * with Confirm on that window before the checks.
 */
using Fenratro.Data;
using Fenratro.UI;
using UnityEngine;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// The trade and crafting forms (shop, pawnshop, forge, alchemy, reading) opened through their
    /// managers or Game.UI, driven by the buttons a player presses, on the data rows p_tr*, sh_tr*,
    /// fg_tr*, al_tr*, bk_tr* of src/Resources.
    /// </summary>
    public class TradeTests
    {
        static GameData Boot(int money)
        {
            GameBoot.Start();
            // Waits at most 600 frames for the main camera; the money is set only after that wait.
            for (int i = 0; i < 600 && Game.MainCamera == null; i++)
                EngineLoop.Frame();
            Game.GameData.Money = money;
            return Game.GameData;
        }

        static UIMessageWindow Window => Game.UI.Get<UIMessageWindow>();

        /// <summary>
        /// False both when no window was ever made and when it is hidden.
        /// </summary>
        static bool WindowOpen => Window != null && Window.gameObject.activeSelf;

        static string Message => Window.transform.Find("Message").GetComponent<UnityEngine.UI.Text>().text;

        static void Confirm() => GameBoot.Click(Window, "Confirm", 0);

        /// <summary>
        /// An item never held reads as 0 through the null check.
        /// </summary>
        static int Held(string id) => Game.GameData.Inventory[id]?.Count ?? 0;

        [Fact]
        public void BuyingTakesThePriceGivesTheItemAndSellsItOutForThePeriod()
        {
            // Commodity 0 is p_tr0101 at 200: money goes from 1000 to 800.
            GameData data = Boot(1000);
            UIShop shop = data.Shop.OpenUIShop();
            shop.OnCommodityBtnIsOn(0, true);
            GameBoot.Click(shop, "Buy", 0);
            Confirm();

            Assert.Equal(800, data.Money);
            Assert.Equal(1, Held("p_tr0101"));

            // A second buy in the same period is refused as sold out, and money and count stay the
            // same.
            shop.OnCommodityBtnIsOn(0, true);
            GameBoot.Click(shop, "Buy", 0);
            Assert.Equal("Sold out.", Message);
            Confirm();
            Assert.Equal(800, data.Money);
            Assert.Equal(1, Held("p_tr0101"));
        }

        [Fact]
        public void TheShopRefusesWithoutTheMoneyAndOffersOnlyTheGoodsOfTheRound()
        {
            GameData data = Boot(30);
            UIShop shop = data.Shop.OpenUIShop();
            // One child of Content is not a good, so subtracting 1 leaves the 2 goods offered this
            // round.
            Assert.Equal(2, shop.transform.Find("Shop/Content").childCount - 1);
            // Commodity 1, p_tr0102, costs more than the 30 held, so the buy is refused and
            // nothing changes.
            shop.OnCommodityBtnIsOn(1, true);
            GameBoot.Click(shop, "Buy", 0);
            Assert.Equal("You do not have enough money.", Message);
            Confirm();
            Assert.Equal(30, data.Money);
            Assert.Equal(0, Held("p_tr0102"));
        }

        [Fact]
        public void PawningSellsTheChosenCountForHalfThePrice()
        {
            GameData data = Boot(0);
            data.Inventory.Add("p_tr0101", 3);
            UIPawnshop pawnshop = Game.UI.Open<UIPawnshop>();
            // One Add raises the count to 2; two sold at half of the 200 buying price give 2 × 100
            // = 200 and leave 1 of the 3.
            GameBoot.Click(pawnshop, "Add", 0);
            GameBoot.Click(pawnshop, "Sell", 0);
            Confirm();

            Assert.Equal(200, data.Money);
            Assert.Equal(1, Held("p_tr0101"));
        }

        [Fact]
        public void ThePawnshopListsNoUnsellableItemAndSellsNoMoreThanIsHeld()
        {
            GameData data = Boot(0);
            data.Inventory.Add("p_tr0107", 1);
            data.Inventory.Add("p_tr0101", 1);
            UIPawnshop pawnshop = Game.UI.Open<UIPawnshop>();
            Assert.Equal("Iron Sword", pawnshop.transform.Find("Introduction/Name").GetComponent<UnityEngine.UI.Text>().text);
            // Only the sellable Iron Sword is listed; a second row is absent or hidden, so
            // p_tr0107 is not offered.
            Assert.False(pawnshop.transform.Find("Props/Content/1")?.gameObject.activeSelf ?? false);
            GameBoot.Click(pawnshop, "Add", 0);
            GameBoot.Click(pawnshop, "Add", 0);
            // The count stops at the one held, however many times Add is pressed.
            Assert.Equal("1", pawnshop.transform.Find("Deal/Count").GetComponent<UnityEngine.UI.Text>().text);
            GameBoot.Click(pawnshop, "Sell", 0);
            Confirm();

            // One sold for 100; the unlisted p_tr0107 stays held.
            Assert.Equal(100, data.Money);
            Assert.Equal(0, Held("p_tr0101"));
            Assert.Equal(1, Held("p_tr0107"));
        }

        [Fact]
        public void SellOnAnEmptyTabIsLoggedAndTheGameGoesOn()
        {
            GameData data = Boot(0);
            UIPawnshop pawnshop = Game.UI.Open<UIPawnshop>();
            GameBoot.Click(pawnshop, "Sell", 0); // CtrlPawnshop.ExecutePawning throws on no row: the event system logs it
            // The game runs on after the logged failure: no money, no message window, and the
            // pawnshop still open.
            GameBoot.Run(2);

            Assert.Equal(0, data.Money);
            Assert.False(WindowOpen);
            Assert.True(pawnshop.gameObject.activeSelf);
        }

        [Fact]
        public void ForgingTakesThePriceGivesTheEquipmentAndUsesUpACountedDrawing()
        {
            GameData data = Boot(1000);
            // The drawing must be opened before the forge lists it; its equipment is then row 0 of
            // tab 1.
            data.Forge.Open("fg_tr01");
            UIForge forge = data.Forge.OpenUIForge();
            forge.OnTabBtnIsOn(1, true);
            forge.OnEquipBtnIsOn(0, true);
            GameBoot.Click(forge, "Forge", 0);
            Confirm();

            Assert.Equal(800, data.Money);
            Assert.Equal(1, Held("p_tr0101"));
            // Forging p_tr0101 costs 200, and the counted drawing leaves Showed after this one
            // use.
            Assert.DoesNotContain("fg_tr01", data.Forge.Showed);
        }

        [Theory]
        [InlineData(1, 1000, false)]
        [InlineData(4, 100, false)]
        [InlineData(4, 1000, true)]
        public void TheBlacksmithForgesOnlyAtHisFavorabilityLevelForTheMoney(int favorability, int money, bool forged)
        {
            GameData data = Boot(money);
            // Sets the blacksmith's favorability: level 1 is refused even with 1000 money, level 4
            // with 100 cannot pay the 500, and level 4 with 1000 forges and leaves 500.
            data.Community["in0703"].Favorability.Level = favorability;
            data.Forge.Open("fg_tr02");
            UIForge forge = data.Forge.OpenUIForge();
            forge.OnTabBtnIsOn(1, true);
            forge.OnEquipBtnIsOn(0, true);
            GameBoot.Click(forge, "Forge", 0);
            // Both refusal cases expect this same message; the forged case still has a window to
            // confirm.
            if (!forged)
                Assert.Equal("The blacksmith cannot forge this now.", Message);
            Confirm();

            Assert.Equal(forged ? money - 500 : money, data.Money);
            Assert.Equal(forged ? 1 : 0, Held("p_tr0105"));
        }

        [Fact]
        public void ADrawingIsOfferedFromItsOpenRoundOn()
        {
            GameData data = Boot(1000);
            data.Forge.Open("fg_tr03");
            UIForge forge = data.Forge.OpenUIForge();
            forge.OnTabBtnIsOn(4, true);
            // Before the drawing's open round, its tab shows no row 0.
            Assert.False(forge.transform.Find("Equip/Content/0")?.gameObject.activeSelf ?? false);
            GameBoot.Click(forge, "Back", 0);

            // Moving the round to 900 reaches the drawing's open round, so the reopened forge
            // lists it.
            data.Round.SetRound(900);
            forge = data.Forge.OpenUIForge();
            forge.OnTabBtnIsOn(4, true);
            Assert.True(forge.transform.Find("Equip/Content/0").gameObject.activeSelf);
            Assert.Equal("Hidden Sleeve Darts", forge.transform.Find("Equip/Content/0/Name").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void BrewingMakesTheChosenCountOfALearnedRecipeForItsPrice()
        {
            GameData data = Boot(1000);
            data.Alchemy.Learn("al_tr01");
            UIAlchemy alchemy = data.Alchemy.OpenUIAlchemy();
            // Two Adds take the count from 1 to 3; 1000 - 880 = 120, which is 3 × 40.
            GameBoot.Click(alchemy, "Add", 0);
            GameBoot.Click(alchemy, "Add", 0);
            GameBoot.Click(alchemy, "Brew", 0);
            Confirm();

            Assert.Equal(880, data.Money);
            Assert.Equal(3, Held("p_tr0102"));
        }

        [Fact]
        public void BrewingMoreThanTheMoneyPaysForIsRefused()
        {
            GameData data = Boot(50);
            data.Alchemy.Learn("al_tr01");
            UIAlchemy alchemy = data.Alchemy.OpenUIAlchemy();
            // One Add makes 2 brews at 40 each, 80 in all, more than the 50 held, so the tip warns
            // and Brew opens no window.
            GameBoot.Click(alchemy, "Add", 0);
            Assert.Equal("You do not have enough money.", alchemy.transform.Find("Deal/Tip").GetComponent<UnityEngine.UI.Text>().text);
            GameBoot.Click(alchemy, "Brew", 0);

            Assert.False(WindowOpen);
            Assert.Equal(50, data.Money);
            Assert.Equal(0, Held("p_tr0102"));
        }

        [Fact]
        public void ReadingABookToItsEndTeachesItsSkill()
        {
            GameData data = Boot(0);
            data.ReadBookManager.GetBook("bk_tr01");
            // Two confirmed reads finish the book; finishing teaches sk_tr01 and removes the book
            // from the list bookDatas returns.
            for (int time = 0; time < 2; time++)
            {
                UIReading reading = data.ReadBookManager.OpenUIReading();
                GameBoot.Click(reading, "Read", 0);
                Confirm();
            }

            Assert.True(data.ReadBookManager["bk_tr01"].IsReadFinish);
            Assert.True(data.Character[GameConfig.Player].Skill.ContainsKey("sk_tr01"));
            Assert.DoesNotContain(data.ReadBookManager.bookDatas(), book => book.Id == "bk_tr01");
        }

        [Fact]
        public void ABookWhoseConditionIsUnmetIsNotRead()
        {
            GameData data = Boot(0);
            data.ReadBookManager.GetBook("bk_tr02");
            UIReading reading = data.ReadBookManager.OpenUIReading();
            // With its condition unmet, Read shows the refusal in the NPC text instead of a
            // window, and no read time is counted.
            GameBoot.Click(reading, "Read", 0);

            Assert.False(WindowOpen);
            Assert.Equal("You are not ready for this book.", reading.transform.Find("NpcTalk/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(0, data.ReadBookManager["bk_tr02"].CurrentReadTime);
        }
    }
}
