/*
 * Exercises the training hub end to end: each test boots to the main menu, opens nurturance
 * orders, loads map S0202 in the Free stage and waits for the UINurturanceOpen state, then clicks
 * order buttons through the event system. Running an order takes the main state machine into
 * InNurturance and back to UINurturanceOpen, and the tests then check rewards, emotion, property
 * levels, time and round. Other tests cover friend orders and their relationship form, the end of
 * the game at zero emotion, a nurturance entered without a cinematic, skill replacement and the
 * action that opens the hub. Autosaves a test creates are deleted in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.FSM.Main;
using Fenratro.Manager;
using Fenratro.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// The training hub: the main machine on S0202 in the Free stage opens UINurturance; an order's
    /// button runs its nurturance cinematic, whose end adds the order's rewards.
    /// </summary>
    public class HubTests : IDisposable
    {
        // Entering the hub at the first time of a round autosaves: the files a test made are removed.
        private static readonly string SaveData = Path.Combine(AppContext.BaseDirectory, "SaveData");

        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the autosave files that existed
        /// before that test; Dispose deletes only the ones added since.
        /// </summary>
        private readonly string[] autoSaves = AutoSaves();

        /// <summary>
        /// A SaveData folder that doesn't exist yet counts as no autosaves.
        /// </summary>
        private static string[] AutoSaves() => Directory.Exists(SaveData) ? Directory.GetFiles(SaveData, "*.autosave") : new string[0];

        public void Dispose()
        {
            foreach (string file in AutoSaves().Except(autoSaves))
                File.Delete(file);
        }

        /// <summary>A new game's data with the given orders open, loaded onto the hub map in the Free stage.</summary>
        private static UINurturance EnterHub(params string[] orders)
        {
            GameBoot.BootToMainMenu();
            foreach (string order in orders)
                Game.GameData.NurturanceOrder.OpenOrder(order);
            // The orders are opened before loading, so the hub lists them when it opens.
            Game.FSM.SendEvent("LOADING", new LoadingEventArgs { MapId = "S0202", LoadType = LoadType.Default, TimeStage = TimeStage.Free });
            GameBoot.RunUntil("UINurturanceOpen");
            // Sixty more frames let the hub's buttons appear before a test clicks them.
            GameBoot.Run(60);
            return Game.UI.Get<UINurturance>();
        }

        /// <summary>Clicks the hub's order button (0 is Back), then waits for the buttons of the next level.</summary>
        private static void Click(UINurturance hub, int button)
        {
            // A wrong button path makes Find return null and throws here.
            Assert.True(EventSystem.Click(hub.transform.Find("Orders/" + button).gameObject));
            GameBoot.Run(60);
        }

        /// <summary>Runs an order: its category, the order, then its cinematic until the hub is back.</summary>
        private static void RunOrder(UINurturance hub)
        {
            // The first click picks the category and the second the order; the order's cinematic
            // then takes the machine through InNurturance before the hub opens again.
            Click(hub, 1);
            Click(hub, 1);
            GameBoot.RunUntil("InNurturance");
            GameBoot.RunUntil("UINurturanceOpen");
        }

        [Fact]
        public void ATrainingOrderOfTheHubGivesItsRewardsAndCostsItsEmotion()
        {
            UINurturance hub = EnterHub("Nurturance_01_01");
            CharacterInfoData player = Game.GameData.Character[GameConfig.Player];
            Assert.Equal((10, 0), (player.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Str), player.GetUpgradeablePropertyExp(CharacterUpgradableProperty.Str)));
            int valueRaised = 0;
            // Counts Value changes so the test can check that one is raised per level gained.
            player.UpgradeableProperty[CharacterUpgradableProperty.Str].PropertyChanged += (sender, e) => { if (e.PropertyName == "Value") valueRaised++; };

            RunOrder(hub);

            // 300 exp, 330 with the trait's 1.1: three levels of 100 and 30 over, each level raising Value
            Assert.Equal(90, Game.GameData.Emotion);
            Assert.Equal((13, 30), (player.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Str), player.GetUpgradeablePropertyExp(CharacterUpgradableProperty.Str)));
            Assert.Equal(3, valueRaised);
            Assert.Equal("13 /  10000", hub.transform.Find("Values/Str/Display").GetComponent<UnityEngine.UI.Text>().text);
            // The order also moves the day's time on to Night.
            Assert.Equal((int)TimeType.Night, Game.GameData.Round.CurrentTime);
        }

        [Fact]
        public void AnOrderAtNightEndsTheDayAndTheNextRoundStartsFreeOnTheHub()
        {
            UINurturance hub = EnterHub("Nurturance_02_01");
            // Time is set to Night before the order so that the order ends the day.
            Game.GameData.Round.CurrentTime = (int)TimeType.Night;

            RunOrder(hub);

            // Ending the day starts round 2 at Day in the Free stage, back on the hub map.
            Assert.Equal(2, Game.GameData.Round.CurrentRound);
            Assert.Equal((int)TimeType.Day, Game.GameData.Round.CurrentTime);
            Assert.Equal(TimeStage.Free, Game.GameData.Round.CurrentStage);
            Assert.Equal("S0202", Game.GameData.MapId);
            Assert.Equal(50, Game.GameData.Money);
            Assert.Equal("Round 2", Game.UI.Get<UIDate>().transform.Find("Round").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void ATiredPlayerGainsLessFromAnOrder()
        {
            UINurturance hub = EnterHub("Nurturance_02_01");
            Game.GameData.Emotion = 30;

            RunOrder(hub);

            Assert.Equal(20, Game.GameData.Emotion);
            Assert.Equal(35, Game.GameData.Money);
        }

        [Fact]
        public void WithNoEmotionLeftAnOrderThatCostsEmotionEndsTheGame()
        {
            UINurturance hub = EnterHub("Nurturance_01_01");
            Game.GameData.Emotion = 0;

            // The order is chosen as in RunOrder, but with no emotion the machine goes to EndGame
            // instead of InNurturance.
            Click(hub, 1);
            Click(hub, 1);
            GameBoot.RunUntil("EndGame");

            // The player's default exterior is in0101 (male) or in0115 (female) at random; the ending follows its gender.
            string ending = Game.GameData.Exterior[GameConfig.Player].Gender == Gender.Male ? "ending0004_m" : "ending0004_f";
            // The ending is instantiated as a clone under UIEnding, hence the (Clone) suffix in
            // the child's name.
            Assert.NotNull(Game.UI.Get<UIEnding>().transform.Find(ending + "(Clone)"));
            Assert.Equal(0, Game.GameData.Emotion);
        }

        [Fact]
        public void AFriendOrderOpensThatFriendsRelationshipAndClosingItReturnsToTheHub()
        {
            UINurturance hub = EnterHub("Nurturance_05_in0102");

            Click(hub, 1);
            Click(hub, 1);

            UIRelationship relationship = Game.UI.Get<UIRelationship>();
            Assert.True(relationship.gameObject.activeSelf);
            Assert.Equal("ZhaoLin", relationship.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
            // While the relationship form is open the machine is in UIOpen rather than the hub
            // state.
            Assert.Equal("UIOpen", GameBoot.State);

            relationship.OnKeyDown(Key.Cancel);
            GameBoot.Run(5);
            Assert.Equal("UINurturanceOpen", GameBoot.State);
            Assert.True(hub.gameObject.activeSelf);
            // Emotion is still expected at 100, so opening the friend's form cost none.
            Assert.Equal(100, Game.GameData.Emotion);
        }

        [Fact]
        public void AGiftFromTheHubShopRaisesZhaoLinsFavorabilityAndHisReplyShows()
        {
            UINurturance hub = EnterHub("Nurturance_05_in0102");
            Game.GameData.Money = 30;
            // Shop.Execute is run with Money at 30 before the relationship form opens, so the gift
            // window has an item to give; p_hub_qin's count is expected at 0 once it is given.
            Game.GameData.Shop.Execute("sh_hub_qin", Game.GameData.Round.CurrentRound);
            Click(hub, 1);
            Click(hub, 1);
            UIRelationship relationship = Game.UI.Get<UIRelationship>();

            GameBoot.Click(relationship, "Buttons/Gift", 10);
            GameBoot.Click(Game.UI.Get<UIGiftInvertoryWindow>(), "Give", 10);
            // The three clicks open the gift window, give the item and confirm the message, each
            // followed by frames.
            GameBoot.Click(Game.UI.Get<UIMessageWindow>(), "Confirm");

            Assert.Equal(5, Game.GameData.Community["in0102"].Favorability.Exp);
            Assert.Equal(0, Game.GameData.Inventory.PropsCount("p_hub_qin"));
            // The reply shown in UITalk must match the message of the Talk entry t605in0102_902.
            Assert.Equal(Game.Data.Get<Talk>("t605in0102_902").Message, UnityEngine.Object.FindObjectOfType<UITalk>().transform.Find("Message/Text").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void TravelWithAFriendPlaysTheOutingAndGivesItsRewards()
        {
            UINurturance hub = EnterHub("Nurturance_05_in0102");
            CharacterInfoData player = Game.GameData.Character[GameConfig.Player];
            Assert.Equal((10, 0), (player.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Spi), player.GetUpgradeablePropertyExp(CharacterUpgradableProperty.Spi)));
            Click(hub, 1);
            Click(hub, 1);

            // Travel starts the outing directly from the relationship form, so the test waits for
            // InNurturance and then for the hub again, as RunOrder does.
            Assert.True(EventSystem.Click(Game.UI.Get<UIRelationship>().transform.Find("Buttons/Travel").gameObject));
            GameBoot.RunUntil("InNurturance");
            GameBoot.RunUntil("UINurturanceOpen");

            // 150 exp (no trait on Spi): one level of 100 and 50 over
            Assert.Equal(90, Game.GameData.Emotion);
            Assert.Equal((11, 50), (player.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Spi), player.GetUpgradeablePropertyExp(CharacterUpgradableProperty.Spi)));
            Assert.Equal((int)TimeType.Night, Game.GameData.Round.CurrentTime);
        }

        [Fact]
        public void AFriendOrdersFirstTipShowsItsRowsEachAsHighAsItsOwnTitle()
        {
            UINurturance hub = EnterHub("Nurturance_05_in0102");
            Click(hub, 1);

            // The tip was hidden when the hub opened; its first showing still finds its rows.
            hub.OnOrderSelect(1);
            Transform row = hub.transform.Find("Tip/Row1");
            UnityEngine.UI.Text title = row.Find("Title").GetComponent<UnityEngine.UI.Text>();
            Assert.True(row.gameObject.activeSelf);
            Assert.Equal("Spend the afternoon together", title.text);
            // Both heights are cast to int, so a fractional preferred height is compared by its
            // whole part.
            Assert.Equal((int)title.preferredHeight, (int)((RectTransform)row).sizeDelta.y);
        }

        [Fact]
        public void ANurturanceEnteredWithoutACinematicFreesThePlayerWhenItEnds()
        {
            EnterHub("Nurturance_01_01");
            // Clearing the static cinematic makes the next NURTURANCE event enter the state with
            // nothing to play.
            InNurturance.cinematic = null;
            // The player's Rigidbody is taken before the event so its constraints can be checked
            // after the state has ended.
            Rigidbody body = Game.EntityManager.GetPlayerEntity().GetBaseComponent<ObjectComponent>().Model.GetComponent<Rigidbody>();

            // No cinematic to play or resume: the state ends at once with NURTURANCE_END.
            Assert.True(Game.FSM.SendEvent("NURTURANCE"));
            GameBoot.RunUntil("UINurturanceOpen");

            // FreezeRotation alone is expected, so the player is free to move again once the
            // nurturance ends.
            Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
        }

        [Fact]
        public void ReplacingAPlayerSkillClosesTheOldSkillsOrderAndOpensTheNewOnes()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            NurturanceOrderManager orders = Game.GameData.NurturanceOrder;
            // Builds an order id from two characters of the skill id: sk_tr01 gives
            // Nurturance_03_tr_sk_tr01 and btl_strike gives Nurturance_03_l__btl_strike.
            string Order(string skill) => $"Nurturance_03_{skill.Substring(2, 2)}_{skill}";
            Game.Data.Get<Reward>("rw_tr01").GetValue();                        // learning sk_tr01 opens its order
            Assert.True(orders.NurturanceOrders.ContainsKey(Order("sk_tr01")));

            // A Reward whose graph is parsed from one ReplacePlayerSkill cell, with its message
            // off, swaps sk_tr01 for btl_strike when GetValue runs.
            var replace = new Reward { IsShowMessage = false, Rewards = (BaseFlowGraph)new BaseFlowGraphConverter().StringToField("{ \"ReplacePlayerSkill\" : \"sk_tr01\", \"btl_strike\"} ") };
            replace.GetValue();

            Assert.True(Game.GameData.Character[GameConfig.Player].Skill.ContainsKey("btl_strike"));
            Assert.False(orders.NurturanceOrders.ContainsKey(Order("sk_tr01")));
            Assert.True(orders.NurturanceOrders.ContainsKey(Order("btl_strike")));
        }

        [Fact]
        public void OpenUINurturanceActionOpensTheHubWithItsOrdersAndCompletesWhenTheHubCloses()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            Game.GameData.NurturanceOrder.OpenOrder("Nurturance_01_01");
            var action = new Flow.OpenUINurturanceAction();
            bool completed = false;
            // onCompleted is set before Start so the completion on closing is seen.
            action.onCompleted = () => completed = true;

            action.Start();
            GameBoot.Run(60);
            UINurturance hub = Game.UI.Get<UINurturance>();
            Assert.Equal("Training", hub.transform.Find("Orders/1/Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(completed);

            // Cancel completes the action at once, without any frames being run, and leaves the
            // system menu UISetting open.
            hub.OnKeyDown(Key.Cancel);
            Assert.True(completed);
            Assert.False(hub.gameObject.activeSelf);
            Assert.True(Game.UI.Get<UISetting>().gameObject.activeSelf);
        }
    }
}
