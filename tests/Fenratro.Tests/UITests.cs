/*
 * Checks the UI manager's handling of forms, and the registration and four-attribute forms, driven
 * by real clicks on their children. BootToTitle waits for the main state machine to enter Title.
 * Click sends a click through EventSystem, fails with the path if the click is not taken, then
 * runs two frames so the form can update before the next read. Forms are opened and looked up
 * through Game.UI, which keeps one instance per type.
 */
using Fenratro.Data;
using Fenratro.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Fenratro.Tests
{
    public class UITests
    {
        // Boots and runs until the first scene is in (the main state machine on Title, the camera rig made).
        static void BootToTitle()
        {
            GameBoot.Start();
            // The ?. lets the loop run while no state is enabled yet; after 600 frames without
            // Title, the assert below fails.
            for (int i = 0; i < 600 && Game.FSM.enabledState?.stateName != "Title"; i++)
                GameBoot.Run(1);
            Assert.Equal("Title", Game.FSM.enabledState.stateName);
        }

        static string Text(Component form, string path) => form.transform.Find(path).GetComponent<Text>().text;

        static void Click(Component form, string path)
        {
            Assert.True(EventSystem.Click(form.transform.Find(path).gameObject), path);
            GameBoot.Run(2);
        }

        [Fact]
        public void OpenBuildsTheFormFromItsPrefabBoundAndShowingStringTableTexts()
        {
            GameBoot.Start();
            var date = Game.UI.Open<UIDate>();

            // Open parents the date form under the Back layer and registers it, so Get returns
            // that same instance.
            Assert.Same(Game.UI.Back, date.transform.parent);
            Assert.Same(date, Game.UI.Get<UIDate>());
            var round = Game.GameData.Round;
            // The year text comes from the StringTable row keyed by the two-digit year, for
            // example Number_03 for year 3; the round text's key is RoundOfTime_ plus the round in
            // the month.
            Assert.Equal(Game.Data.Get<StringTable>($"Number_{round.CurrentYear:00}").Text, Text(date, "Year"));
            Assert.Equal(Game.Data.Get<StringTable>("RoundOfTime_" + round.CurrentRoundOfMonth).Text, Text(date, "Round"));
        }

        [Fact]
        public void StartsLoadingScreenHidesWhenItsFinishAnimationEnds()
        {
            GameBoot.Start(5);
            var loading = Game.UI.Get<UILoading>();
            // Right after start, the loading form is up, input is marked as loading, and the tip
            // is one of UILoading.tips.
            Assert.True(loading.gameObject.activeSelf && Game.Input.IsLoading);
            Assert.Contains(loading.Tip.Text, UILoading.tips);

            BootToTitle();
            // 120 frames past Title give the finish animation time to end and hide the form.
            GameBoot.Run(120);
            Assert.False(Game.UI.Get<UILoading>().gameObject.activeSelf);
            Assert.False(Game.Input.IsLoading);
        }

        [Fact]
        public void FormsKeepOneInstanceATypeAndTheResidentFormsHideTogether()
        {
            GameBoot.Start();
            var window = Game.UI.Open<UIMessageWindow>();
            Game.UI.Open<UIDate>();
            // The message window is still the last child of Front after UIDate opens, so UIDate is
            // not placed on Front.
            Assert.Same(Game.UI.Front.GetChild(Game.UI.Front.childCount - 1), window.transform);

            Game.UI.Hide<UIMessageWindow>();
            Assert.False(window.gameObject.activeSelf);
            // Hide keeps the instance: opening again reuses it and shows it.
            Assert.Same(window, Game.UI.Open<UIMessageWindow>());
            Assert.True(window.gameObject.activeSelf);

            Game.UI.Close<UIMessageWindow>();
            // Close unregisters at once; the object is destroyed a frame later, which Unity's ==
            // null reports, so the next Open builds a new instance.
            Assert.Null(Game.UI.Get<UIMessageWindow>());
            GameBoot.Run(1);
            Assert.True(window == null);
            Assert.NotSame(window, Game.UI.Open<UIMessageWindow>());

            Game.UI.HideAll();
            Assert.False(Game.UI.Get<UIDate>().gameObject.activeSelf);
            // HideAll also hides resident forms; OpenResidentUI shows UIDate again and leaves the
            // quest form registered.
            Game.UI.OpenResidentUI();
            Assert.True(Game.UI.Get<UIDate>().gameObject.activeSelf);
            Assert.NotNull(Game.UI.Get<UIQuest>());
        }

        [Fact]
        public void RegistrationSpendsAndGivesBackAttributePointsWithinThePool()
        {
            BootToTitle();
            var reg = Game.UI.Open<UIRegistration>();
            GameBoot.Run(40);
            const string Point = "Property/FourAttributes/Point", Str = "Property/FourAttributes/Str/";
            // The pool is the first space-separated word of the Point label.
            int Pool() => int.Parse(Text(reg, Point).Split(' ')[0]);
            int pool = Pool(), str = int.Parse(Text(reg, Str + "Value"));

            Click(reg, Str + "Add");
            Assert.Equal((pool - 1, str + 1), (Pool(), int.Parse(Text(reg, Str + "Value"))));
            Click(reg, Str + "Less");
            Assert.Equal((pool, str), (Pool(), int.Parse(Text(reg, Str + "Value"))));

            // The dice leaves the pool at 0, so a following Add changes nothing and Less gives one
            // point back.
            Click(reg, "Property/FourAttributes/Dice");
            Assert.Equal(0, Pool());
            Click(reg, Str + "Add");
            Assert.Equal(0, Pool());
            Click(reg, Str + "Less");
            Assert.Equal(1, Pool());
        }

        [Fact]
        public void FourAttributesWindowMovesATakenPointToAnotherAttributeButAddsNoneFromAnEmptyPool()
        {
            GameBoot.Start();
            var player = Game.GameData.Character[GameConfig.Player];
            int Level(CharacterUpgradableProperty p) => player.GetUpgradeablePropertyLevel(p);
            int str = Level(CharacterUpgradableProperty.Str), vit = Level(CharacterUpgradableProperty.Vit), dex = Level(CharacterUpgradableProperty.Dex);
            var window = Game.UI.Open<UIFourAttributesWindow>();
            window.OpenWindow(GameConfig.Player);

            // The pool starts empty: taking a point from Str fills it, so Vit can take it; Dex then finds it empty.
            window.OnStrLessBtnPressed();
            window.OnVitAddBtnPressed();
            window.OnDexAddBtnPressed();
            window.OnConfirmBtnPressed();
            // Confirm writes the moves back: Str one lower, Vit one higher and Dex unchanged.
            Assert.Equal((str - 1, vit + 1, dex), (Level(CharacterUpgradableProperty.Str), Level(CharacterUpgradableProperty.Vit), Level(CharacterUpgradableProperty.Dex)));
        }

        [Fact]
        public void RegistrationTraitsKeepToTheTraitBudget()
        {
            BootToTitle();
            var reg = Game.UI.Open<UIRegistration>();
            GameBoot.Run(40);
            const string Trait = "Property/Trait/";
            Assert.Equal("10", Text(reg, Trait + "Point"));

            // Taking back the selected trait raises the budget from 10 to 11 and lists it first
            // among the unselected traits, ahead of Gifted.
            Click(reg, Trait + "Selected/0");
            Assert.Equal(("11", "Diligent", "Gifted"), (Text(reg, Trait + "Point"), Text(reg, Trait + "Unselect/0/Name"), Text(reg, Trait + "Unselect/1/Name")));
            // Clicking Gifted leaves the budget at 11, so that pick does not go through; Diligent
            // then brings it back to 10.
            Click(reg, Trait + "Unselect/1");
            Assert.Equal("11", Text(reg, Trait + "Point"));
            Click(reg, Trait + "Unselect/0");
            Assert.Equal(("10", "Diligent"), (Text(reg, Trait + "Point"), Text(reg, Trait + "Selected/0/Name")));
        }

        [Fact]
        public void RegistrationRefusesAnEmptyNameAndEntersTheGameWithOne()
        {
            BootToTitle();
            var reg = Game.UI.Open<UIRegistration>();
            bool entered = false;
            // Records the enter-game callback instead of entering the game.
            reg.OnEnterGame = () => entered = true;
            GameBoot.Run(40);

            Click(reg, "Property/Genders/Gender_Female");
            // Choosing Female sets the player's exterior to in0115 and clears the male mark.
            Assert.Equal("in0115", Game.GameData.Exterior[GameConfig.Player].Id);
            Assert.False(reg.transform.Find("Property/Genders/Gender_Male/Selected").gameObject.activeSelf);

            Click(reg, "Property/Confirm");
            var window = Game.UI.Get<UIMessageWindow>();
            // The expected text is SecondaryInterface2601 formatted with the pool's number and 10.
            Assert.Equal(string.Format(Game.Data.Get<StringTable>("SecondaryInterface2601").Text, Text(reg, "Property/FourAttributes/Point").Split(' ')[0], 10),
                Text(window, "Message"));
            Click(window, "Confirm");
            GameBoot.Run(40);

            // An empty last name shows the SecondaryInterface2623 message and does not enter the
            // game.
            reg.InputLastName.text = "";
            Click(reg, "Name/Confirm");
            Assert.Equal(Game.Data.Get<StringTable>("SecondaryInterface2623").Text, Text(window, "Message"));
            Assert.False(entered);

            Click(window, "Confirm");
            GameBoot.Run(40);
            reg.InputLastName.text = "李";
            reg.InputFirstName.text = "雲";
            Click(reg, "Name/Confirm");
            Assert.True(entered);
            Assert.False(reg.gameObject.activeSelf);
        }

        [Fact]
        public void TheFemaleRegistrationEntersTheWorldAsTheFemaleExteriorWithItsName()
        {
            GameBoot.BootToMainMenu();
            Assert.True(EventSystem.Click(Object.FindObjectOfType<UIMain>().transform.Find("Buttons/BtnNewGame").gameObject));
            GameBoot.Run(60);
            var reg = Game.UI.Get<UIRegistration>();

            Click(reg, "Property/Genders/Gender_Female");
            Click(reg, "Property/Confirm");
            Click(Game.UI.Get<UIMessageWindow>(), "Confirm");
            GameBoot.Run(40);
            // The female registration fills in a default last and first name.
            Assert.Equal(("李", "鳳"), (reg.InputLastName.text, reg.InputFirstName.text));
            Click(reg, "Name/Confirm");
            GameBoot.RunUntil("InGame");

            var exterior = Game.GameData.Exterior[GameConfig.Player];
            Assert.Equal(("in0115", Gender.Female, "李鳳"), (exterior.Id, exterior.Gender, exterior.SurName + exterior.Name));
            // The player entity's model comes from that exterior, and its name starts with in0115.
            Assert.StartsWith("in0115", Game.EntityManager.GetPlayerEntity().GetComponent<Features.ObjectComponent>().Model.name);
        }
    }
}
