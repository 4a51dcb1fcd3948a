using System.IO;
using System.Threading.Tasks;
using Fenratro.Data;
using Fenratro.UI;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Fenratro.Tests
{
    public class SaveTests
    {
        static void Delete(params string[] names)
        {
            foreach (string name in names)
                File.Delete(string.Format(GameConfig.SaveFilePath, name));
        }

        [Fact]
        public async Task ASavedGameLoadsBackWithTheSameData()
        {
            GameBoot.Start();
            GameData data = Game.GameData;
            data.Money = 1234;
            data.Flag["met_teacher"] = 2;
            data.Party.Add("in0102");
            data.Inventory.Add("p0001", 3);
            data.Round.SetRound(7);
            bool finished = false;
            try
            {
                await Game.SaveAsync("PathOfWuxia_03.save", () => finished = true);
                PathOfWuxiaSaveHeader header = Game.Platform.ListSaveHeaderFile(GameSaveType.Manual)[3];
                Assert.True(header.HasData);
                Assert.Equal(data.Exterior[GameConfig.Player].FullName(), header.Name);
                Assert.Equal(data.Round.CurrentMonth, header.Month);
                Game.GameData = GameData.GetDefault(Game.Kernel);

                await Game.LoadAsync("PathOfWuxia_03.save");
            }
            finally
            {
                Delete("PathOfWuxia_03.save");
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
        public async Task ContinueLoadsTheNewestOfTheManualAndAutoSaves()
        {
            GameBoot.Start();
            try
            {
                foreach ((string name, int money) in new[] { ("PathOfWuxia_05.save", 100), ("PathOfWuxia_02.autosave", 200), ("PathOfWuxia_07.save", 300) })
                {
                    Game.GameData.Money = money;
                    await Game.SaveAsync(name);
                    Game.GameData = GameData.GetDefault(Game.Kernel);

                    UIMain main = Game.UI.Open<UIMain>();
                    Assert.True(main.btnContinue.activeSelf);
                    main.OnBtnContinuePressed();
                    for (int i = 0; i < 200 && Game.GameData.Money == 0; i++)
                        await Task.Delay(10);
                    Assert.Equal(money, Game.GameData.Money);
                }
            }
            finally
            {
                Delete("PathOfWuxia_05.save", "PathOfWuxia_02.autosave", "PathOfWuxia_07.save");
            }
        }

        [Fact]
        public void OptionsWrittenToConfigJsonAreTheGameConfigAtTheNextBoot()
        {
            string before = JsonConvert.SerializeObject(new GameConfig());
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
        public async Task ASaveWithAnotherHeaderOrAMissingSlotLeavesTheGameAsItWas()
        {
            GameBoot.Start();
            GameData data = Game.GameData;
            Directory.CreateDirectory("SaveData");
            File.WriteAllText("SaveData/PathOfWuxia_04.save", "OTHERGAME_SAVE_2_0 not a wuxia save");
            try
            {
                Assert.False(Game.Platform.ListSaveHeaderFile(GameSaveType.Manual)[4].HasData);
                await Game.LoadAsync("PathOfWuxia_04.save");
                Assert.Same(data, Game.GameData);
            }
            finally
            {
                Delete("PathOfWuxia_04.save");
            }

            Assert.False(Game.Platform.IsSaveFileExist("SaveData/PathOfWuxia_09.save"));
            await Game.LoadAsync("PathOfWuxia_09.save");
            Assert.Same(data, Game.GameData);
            Assert.Equal("InitGame", Game.FSM.enabledState.stateName);
        }
    }
}
