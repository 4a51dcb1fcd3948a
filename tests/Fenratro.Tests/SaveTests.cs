/*
 * Checks saving and loading through the game's own calls and menus. Game.SaveAsync and
 * Game.LoadAsync are run to completion with GameBoot.RunUntil, while the system menu, the save
 * list and the main menu's Continue are driven by clicks. Slot gives a slot's file name from the
 * platform's private path patterns, and Delete removes slot files in finally blocks so each test
 * leaves no save behind. Other tests check the screenshot kept in a save header, the options read
 * from the config file at boot, and that an unreadable or missing save leaves the game data in
 * place.
 */
using System.IO;
using System.Reflection;
using Fenratro.Data;
using Fenratro.Platform;
using Fenratro.UI;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Fenratro.Tests
{
    public class SaveTests
    {
        /// <summary>The file name of a save slot, as the platform lists them (SaveData/ left off).</summary>
        internal static string Slot(int index, bool auto = false)
        {
            // The slot patterns are private static fields of PlatformBase read by reflection;
            // formatting one with the index and dropping its folder gives the name that SaveAsync
            // and LoadAsync take.
            var pattern = (string)typeof(PlatformBase).GetField(auto ? "AutoSavePath" : "SavePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return Path.GetFileName(string.Format(pattern, index));
        }

        static void Delete(params string[] names)
        {
            // Each name is formatted into GameConfig.SaveFilePath; File.Delete does not throw for
            // a file that isn't there.
            foreach (string name in names)
                File.Delete(string.Format(GameConfig.SaveFilePath, name));
        }

        [Fact]
        public void ASavedGameLoadsBackWithTheSameData()
        {
            GameBoot.BootToMainMenu();
            GameData data = Game.GameData;
            data.Money = 1234;
            data.Flag["met_teacher"] = 2;
            data.Party.Add("in0102");
            data.Inventory.Add("p0001", 3);
            // SetRound is expected to move the player's own round too, which is checked after
            // loading.
            data.Round.SetRound(7);
            bool finished = false;
            try
            {
                // The callback passed to SaveAsync sets finished, which is checked once the load
                // is done.
                GameBoot.RunUntil(Game.SaveAsync(Slot(3), () => finished = true));
                var header = Game.Platform.ListSaveHeaderFile(GameSaveType.Manual)[3];
                Assert.True(header.HasData);
                Assert.Equal(data.Exterior[GameConfig.Player].FullName(), header.Name);
                Assert.Equal(data.Round.CurrentMonth, header.Month);
                // Replacing GameData with fresh defaults makes the loaded values come from the
                // file, and NotSame below shows a new object was loaded.
                Game.GameData = GameData.GetDefault(Game.Kernel);

                GameBoot.RunUntil(Game.LoadAsync(Slot(3)));
            }
            finally
            {
                Delete(Slot(3));
            }

            Assert.True(finished);
            GameData loaded = Game.GameData;
            Assert.NotSame(data, loaded);
            Assert.Equal(1234, loaded.Money);
            Assert.Equal(2, loaded.Flag["met_teacher"]);
            Assert.Equal(new[] { GameConfig.Player, "in0102" }, loaded.Party);
            Assert.Equal(3, loaded.Inventory["p0001"].Count);
            Assert.Equal(7, loaded.Round.CurrentRound);
            Assert.Equal(7, loaded.Character[GameConfig.Player].Round);
            Assert.Equal("Loading", Game.FSM.enabledState.stateName);
        }

        [Fact]
        public void TheSystemMenusSaveFillsItsSlotAndTitleReturnsToAMainMenuThatContinues()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            // The relative SaveData folder is the one under the test's base directory, since
            // GameBoot.Start makes it the working directory.
            Directory.CreateDirectory("SaveData");
            Delete(Slot(0));
            try
            {
                Input.SetKeyDown(KeyCode.Escape);           // Cancel in free roam: the system menu
                GameBoot.Run(60);
                GameBoot.Click(Game.UI.Get<UISetting>(), "Buttons/BtnSave", 0);
                GameBoot.Run(60);
                UISaveLoad list = Game.UI.Get<UISaveLoad>();
                GameBoot.Click(list, "List/Content/0", 0);
                GameBoot.Click(list, "List/Content/0/Notice", 0);   // an empty slot saves at once
                string name = Game.GameData.Exterior[GameConfig.Player].FullName();
                var shown = list.transform.Find("List/Content/0/year").GetComponent<UnityEngine.UI.Text>();
                // The slot shows its year text only once the save has been written, so the loop
                // sleeps and runs frames for up to 600 tries.
                for (int i = 0; i < 600 && shown.text != "Year 1,"; i++)
                {
                    System.Threading.Thread.Sleep(2);
                    GameBoot.Run(1);
                }
                Assert.Equal("Year 1,", shown.text);
                Assert.Equal(name, Game.Platform.ListSaveHeaderFile(GameSaveType.Manual)[0].Name);
                GameBoot.Click(list, "Back", 0);
                GameBoot.Run(30);

                Input.SetKeyDown(KeyCode.Escape);
                GameBoot.Run(60);
                GameBoot.Click(Game.UI.Get<UISetting>(), "Buttons/BtnTitle", 0);
                GameBoot.Run(30);
                GameBoot.Click(Game.UI.Get<UIMessageWindow>(), "Confirm", 0);
                // MenuEndGame is waited on for at most ten frames and then MainMenu; Continue
                // shows because slot 0 now holds a save.
                GameBoot.RunUntil("MenuEndGame", 10);
                GameBoot.RunUntil("MainMenu");
                Assert.Equal("MainMenu", Game.FSM.enabledState.stateName);
                Assert.True(Game.UI.Get<UIMain>().btnContinue.activeSelf);
            }
            finally
            {
                Delete(Slot(0));
            }
        }

        [Fact]
        public void ContinueLoadsTheNewestOfTheManualAndAutoSaves()
        {
            GameBoot.Start();
            try
            {
                // Each save is newer than the ones before it, manual or auto, so Continue must
                // load the one just written and its money.
                foreach ((string name, int money) in new[] { (Slot(5), 100), (Slot(2, true), 200), (Slot(7), 300) })
                {
                    Game.GameData.Money = money;
                    GameBoot.RunUntil(Game.SaveAsync(name));
                    Game.GameData = GameData.GetDefault(Game.Kernel);

                    UIMain main = Game.UI.Open<UIMain>();
                    Assert.True(main.btnContinue.activeSelf);
                    main.OnBtnContinuePressed();
                    // The loop stops once Money is no longer 0, so 0 is taken as the value of the
                    // defaults before the load lands.
                    for (int i = 0; i < 2000 && Game.GameData.Money == 0; i++)
                    {
                        System.Threading.Thread.Sleep(1);   // the save is read on a worker thread
                        GameBoot.Run(1);
                    }
                    Assert.Equal(money, Game.GameData.Money);
                }
            }
            finally
            {
                Delete(Slot(5), Slot(2, true), Slot(7));
            }
        }

        [Fact]
        public void EachSaveTakesAPictureOfTheScreenAsItIsThen()
        {
            GameBoot.Start();
            var before = new Vector2(Screen.width, Screen.height);
            try
            {
                GameBoot.RunUntil(Game.SaveAsync(Slot(6)));
                // The second save follows a resolution change, so the two headers record different
                // screenshot sizes.
                Screen.SetResolution(1280, 720, false);
                GameBoot.RunUntil(Game.SaveAsync(Slot(8)));

                var headers = Game.Platform.ListSaveHeaderFile(GameSaveType.Manual);
                Assert.Equal(before, headers[6].ScreenShotSize);
                Assert.Equal(new Vector2(1280, 720), headers[8].ScreenShotSize);
                Assert.NotNull(headers[8].ScreenShotData);
            }
            finally
            {
                Delete(Slot(6), Slot(8));
                Game.OnGameSet();
            }
        }

        [Fact]
        public void OptionsWrittenToConfigJsonAreTheGameConfigAtTheNextBoot()
        {
            string before = JsonConvert.SerializeObject(new GameConfig());
            // Written before boot so the launcher reads it; the file lies in the base directory,
            // which Start makes the working directory, so the relative delete below removes the
            // same file.
            File.WriteAllText(Path.Combine(System.AppContext.BaseDirectory, GameConfig.ConfigName),
                "{\"Language\":\"cht\",\"Quality\":\"Low\",\"Resolution\":\"1280x720\",\"FullScreen\":false,\"MusicVolume\":0.5," +
                "\"SoundVolume\":0.25,\"IsShowNormalGrid\":true,\"IsShowElement\":true,\"vSyncCount\":0}");
            try
            {
                GameBoot.Start();

                Assert.Equal("cht", GameConfig.Language);
                Assert.Equal(0.25f, GameConfig.SoundVolume);
                Assert.True(GameConfig.IsShowElement);
                Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
                Assert.Equal(0, QualitySettings.vSyncCount);
            }
            finally
            {
                File.Delete(GameConfig.ConfigName);
                JsonConvert.DeserializeObject<GameConfig>(before);
                Game.OnGameSet();
            }
        }

        [Fact]
        public void ASaveWithAnotherHeaderOrAMissingSlotLeavesTheGameAsItWas()
        {
            GameBoot.Start();
            GameData data = Game.GameData;
            Directory.CreateDirectory("SaveData");
            // A slot file that starts with another game's header makes HasData false, and loading
            // it is ignored.
            File.WriteAllText("SaveData/" + Slot(4), "OTHERGAME_SAVE_2_0 another game's save");
            try
            {
                Assert.False(Game.Platform.ListSaveHeaderFile(GameSaveType.Manual)[4].HasData);
                GameBoot.RunUntil(Game.LoadAsync(Slot(4)));
                Assert.Same(data, Game.GameData);
            }
            finally
            {
                Delete(Slot(4));
            }

            Assert.False(Game.Platform.IsSaveFileExist("SaveData/" + Slot(9)));
            GameBoot.RunUntil(Game.LoadAsync(Slot(9)));
            Assert.Same(data, Game.GameData);
            // Loading the missing slot 9 also keeps the same GameData, and the machine stays in
            // InitGame.
            Assert.Equal("InitGame", Game.FSM.enabledState.stateName);
        }
    }
}
