/*
 * Drives the game through the launcher's boot path and checks that its state machine reaches the
 * main menu and then the world. It then exercises world interactions. Clicking the gate NPC or the
 * notice event cube opens a talk window whose messages advance on each click until the state
 * returns to InGame. Walking with W brings the gatekeeper up as the target, so Submit starts the
 * same talk. The "UI" event is accepted only once in the world. Every test starts by booting to
 * the main menu.
 */
using Fenratro.Features;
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
        /// <summary>
        /// Name of the state machine's current state, compared against strings such as "MainMenu",
        /// "InGame" and "UIOpen".
        /// </summary>
        static string State => GameBoot.State;

        static void RunUntil(string state, int maxFrames = 3000) => GameBoot.RunUntil(state, maxFrames);

        static void BootToMainMenu() => GameBoot.BootToMainMenu();

        [Fact]
        public void BootPassesTheTitleAndItsMovieToTheMainMenu()
        {
            BootToMainMenu();
            Assert.Equal("MainMenu", State);
        }

        [Fact]
        public void NewGameLoadsTheMapPlaysTheOpeningAndPutsThePlayerInTheWorld()
        {
            BootToMainMenu();
            GameBoot.NewGame();
            Assert.Equal("InGame", State);
            Assert.Equal(GameConfig.DefaultMapId, Game.GameData.MapId);
            Assert.NotNull(Game.EntityManager.GetPlayerEntity());
            // The NPC is looked up by entity id and its Model must be active at (0, 0, 2), the
            // point the W-key test walks toward.
            GameObject npc = Game.EntityManager.GetEntity("npc_gate").GetComponent<NpcComponent>().Model;
            Assert.True(npc.activeInHierarchy);
            Assert.Equal(new Vector3(0, 0, 2), npc.transform.position);
            Assert.NotNull(Game.EntityManager.GetEntity("ec_notice").GetComponent<EventCubeComponent>().Model);
        }

        /// <summary>
        /// Reads the text under the talk window's "Message/Text" child; with no UITalk present
        /// FindObjectOfType returns null and this throws, so call it only while a talk is open.
        /// </summary>
        static string TalkText() => Object.FindObjectOfType<UITalk>().transform.Find("Message/Text").GetComponent<UnityEngine.UI.Text>().text;

        static void NextMessage()
        {
            // Clicking the message area advances the chain; the two frames that follow let the
            // window show the next line or close before asserting.
            Assert.True(EventSystem.Click(Object.FindObjectOfType<UITalk>().transform.Find("Message").gameObject));
            GameBoot.Run(2);
        }

        [Fact]
        public void ClickingTheNPCRunsItsTalkChainMessageByMessageThenReturnsToTheWorld()
        {
            BootToMainMenu();
            GameBoot.NewGame();
            GameBoot.ClickEntity("npc_gate");
            Assert.Equal("UIOpen", State);
            Assert.Equal("Welcome to the school, new student.", TalkText());
            NextMessage();
            Assert.Equal("The teacher waits for you in the hall.", TalkText());
            NextMessage();
            Assert.Equal("InGame", State);
            // FindObjectOfType skips inactive objects, so this holds whether the window was
            // destroyed or only deactivated.
            Assert.Null(Object.FindObjectOfType<UITalk>());
        }

        static string Target(string path) => Object.FindObjectOfType<UITarget>().transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        [Fact]
        public void WKeyWalksThePlayerToTheGatekeeperAndSubmitTalksToHimThroughThePrompt()
        {
            BootToMainMenu();
            GameBoot.NewGame();
            Vector3 start = Game.EntityManager.GetPlayerEntity().GetBaseComponent<ObjectComponent>().Model.transform.position;
            // Twenty frames of W key-down, then 30 idle frames, must carry the player more than
            // one unit along z from the start.
            for (int i = 0; i < 20; i++)
            {
                Input.SetKeyDown(KeyCode.W);                // the keyboard's LeftAxisUp
                GameBoot.Run(1);
            }
            GameBoot.Run(30);

            Assert.True(Game.EntityManager.GetPlayerEntity().GetBaseComponent<ObjectComponent>().Model.transform.position.z > start.z + 1);
            // Comparing the two labels as one tuple reports both values on failure.
            Assert.Equal(("Talk", "Talk"), (Target("Action"), Target("Remark")));
            Input.SetKeyDown(KeyCode.E);                    // Submit
            GameBoot.Run(30);
            Assert.Equal("UIOpen", State);
            Assert.Equal("Welcome to the school, new student.", TalkText());
        }

        [Fact]
        public void ClickingTheEventCubeRunsItsClickEvent()
        {
            BootToMainMenu();
            GameBoot.NewGame();
            GameBoot.ClickEntity("ec_notice");
            Assert.Equal("Notice: new students gather in the hall at noon.", TalkText());
            NextMessage();
            Assert.Equal("InGame", State);
        }

        [Fact]
        public void OnlyFreeRoamOpensAUIStateOnTheUIEvent()
        {
            BootToMainMenu();
            // SendEvent returns false when the current state takes no "UI" transition, and the
            // state stays at MainMenu.
            Assert.False(Game.FSM.SendEvent("UI"));
            Assert.Equal("MainMenu", State);
            GameBoot.NewGame();
            Assert.True(Game.FSM.SendEvent("UI"));
            Assert.Equal("UIOpen", State);
            Assert.True(Game.FSM.SendEvent("UI_END"));
            Assert.Equal("InGame", State);
        }
    }
}
