using Fenratro.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Fenratro.Tests
{
    /// <summary>
    /// The main state machine as the launcher makes it: from the title to the world.
    /// </summary>
    public class WorldTests
    {
        static string State => Game.FSM.enabledState?.stateName;

        static void RunUntil(string state, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && State != state; i++)
                EngineLoop.Frame();
        }

        static void BootToMainMenu()
        {
            GameBoot.Start();
            RunUntil("Title");
            GameBoot.Run(120);
            UnityEngine.Input.SetKeyDown(KeyCode.Space);
            RunUntil("MainMenu");
        }

        static void NewGame()
        {
            GameObject newGame = Object.FindObjectOfType<UIMain>().transform.Find("Buttons/BtnNewGame").gameObject;
            Assert.True(EventSystem.Click(newGame));
            Object.FindObjectOfType<UIRegistration>().EnterGame();
            RunUntil("InGame");
        }

        [Fact]
        public void Boot_passes_the_title_and_its_movie_to_the_main_menu()
        {
            BootToMainMenu();
            Assert.Equal("MainMenu", State);
        }

        [Fact]
        public void New_game_loads_the_map_plays_the_opening_and_puts_the_player_in_the_world()
        {
            BootToMainMenu();
            NewGame();
            Assert.Equal("InGame", State);
            Assert.Equal(GameConfig.DefaultMapId, Game.GameData.MapId);
            Assert.NotNull(Game.EntityManager.GetPlayerEntity());
        }

        [Fact]
        public void Only_free_roam_opens_a_UI_state_on_the_UI_event()
        {
            BootToMainMenu();
            Assert.False(Game.FSM.SendEvent("UI"));
            Assert.Equal("MainMenu", State);
            NewGame();
            Assert.True(Game.FSM.SendEvent("UI"));
            Assert.Equal("UIOpen", State);
            Assert.True(Game.FSM.SendEvent("UI_END"));
            Assert.Equal("InGame", State);
        }
    }
}
