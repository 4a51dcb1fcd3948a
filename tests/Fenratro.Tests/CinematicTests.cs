/*
 * Drives the cinematic flow and the actions it is built from: a scripted event-cube scene, an arc
 * move, screen fades, camera lock and a camera transform. Each test boots into free roam, steps
 * the game frame by frame with GameBoot.Run, and checks positions, flow state and completion
 * callbacks through the static Game object that all tests share. Frame counts are set against the
 * action durations, so one check lands mid-action and a later one past its end.
 */
using System.IO;
using System.Threading;
using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fenratro.Tests
{
    public class CinematicTests
    {
        private static Transform Model(string id) =>
            Game.EntityManager.GetEntity(id).GetBaseComponent<ObjectComponent>().Model.transform;

        /// <summary>
        /// Main menu, then a new game, then 30 frames so the scene has settled before a test acts
        /// on it.
        /// </summary>
        private static void FreeRoam()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            GameBoot.Run(30);
        }

        /// <summary>The autosave is written off the frame loop: true once slot 0 is there to read.</summary>
        private static bool AutoSaved()
        {
            // An IOException from the listing counts as not saved yet, so the polling loop keeps
            // going instead of failing.
            try { return Game.Platform.ListSaveHeaderFile(GameSaveType.Auto)[0].HasData; }
            catch (IOException) { return false; }
        }

        /// <summary>
        /// Distance tolerance of 0.01: (0,0,6.005) against (0,0,6) is 0.005 apart and passes.
        /// </summary>
        private static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;

        [Fact]
        public void EventCubeScenePlaysThroughInCinematicBackToInGame()
        {
            FreeRoam();
            // Slot 0's autosave is removed first, so AutoSaved turns true only for a save this
            // scene writes; the folder is created because File.Delete throws when the directory is
            // missing.
            string autoSave = "SaveData/" + SaveTests.Slot(0, true);
            Directory.CreateDirectory("SaveData");
            File.Delete(autoSave);

            GameBoot.ClickEntity("ec_scene_01");
            Assert.Equal("InCinematic", GameBoot.State);
            // Kept from now because FindObjectOfType skips inactive objects, and the test later
            // checks that this screen was deactivated.
            var blackScreen = Object.FindObjectOfType<UIBlackScreen>();
            // Steps until the flow is back in InGame, with 1200 frames as the limit, then 60 more
            // before positions are read.
            GameBoot.RunUntil("InGame", 1200);
            GameBoot.Run(60);

            Assert.Equal("InGame", GameBoot.State);
            Assert.True(Near(new Vector3(0, 0, 6), Model(GameConfig.Player).position));
            Assert.Equal(new Vector3(0, 0, 2), Model("npc_gate").position); // his schedule takes him back to his post
            Assert.Equal(new Vector3(0, 0, 9), Game.GameData.EventCube["ec_scene_01"].Position);
            Assert.Null(Game.MainCamera.Target);
            Assert.True(Near(new Vector3(0, 3, 3), Game.MainCamera.transform.position));
            Assert.False(blackScreen.gameObject.activeSelf);
            // Up to 300 rounds of a 5 ms sleep plus one frame before the save is required.
            for (int i = 0; i < 300 && !AutoSaved(); i++) { Thread.Sleep(5); GameBoot.Run(1); }
            Assert.True(AutoSaved());
            File.Delete(autoSave);
        }

        [Fact]
        public void ArcMoveCurvesThroughItsRelayAndEndsOnItsTarget()
        {
            FreeRoam();
            bool done = false;
            var move = new PlayerArcMoveAction { location = new Vector3(0, 0, 4), relayPoint = new Vector3(2, 0, 2), duration = 1f };
            move.onCompleted = () => done = true;
            move.Start();

            GameBoot.Run(30);
            Assert.False(done);
            // Thirty frames into the 1 s move, x above 0.5 shows the path bending toward the
            // relay's x of 2 instead of running straight along z.
            Assert.True(Model(GameConfig.Player).position.x > 0.5f);
            GameBoot.Run(35);
            Assert.True(done);
            Assert.True(Near(new Vector3(0, 0, 4), Model(GameConfig.Player).position));
        }

        [Fact]
        public void FadeOutBlackensTheScreenAndFadeInClearsAndClosesIt()
        {
            FreeRoam();
            int done = 0;
            var fadeOut = new ScreenFadeAction { isFadeIn = false, duration = 0.5f, onCompleted = () => done++ };
            fadeOut.Start();
            var blackScreen = Object.FindObjectOfType<UIBlackScreen>();
            GameBoot.Run(35);

            Assert.Equal(1, done);
            Assert.True(blackScreen.gameObject.activeSelf);
            Assert.Equal(1f, blackScreen.GetComponent<Image>().color.a);

            new ScreenFadeAction { isFadeIn = true, duration = 0.5f, onCompleted = () => done++ }.Start();
            GameBoot.Run(15);
            // Fifteen frames into the 0.5 s fade-in the alpha is expected strictly between clear
            // and opaque; 20 more finish it.
            Assert.InRange(blackScreen.GetComponent<Image>().color.a, 0.01f, 0.99f);
            GameBoot.Run(20);
            Assert.Equal(2, done);
            Assert.False(blackScreen.gameObject.activeSelf);
        }

        [Fact]
        public void LockedCameraLooksAtItsTargetUntilUnlocked()
        {
            FreeRoam();
            GameCamera camera = Game.MainCamera;
            camera.Mode = GameCamera.CameraMode.Custom;
            Transform gate = Model("npc_gate");

            Assert.True(new CameraLockNpcAction { npcId = "npc_gate" }.GetValue());
            gate.position = new Vector3(4, 0, 6);
            GameBoot.Run(1);
            // Forward is expected to aim at the gate plus the camera's targetOffset, one frame
            // after the gate moved.
            Vector3 toGate = (gate.position + camera.targetOffset - camera.transform.position).normalized;
            Assert.True(Near(toGate, camera.transform.forward));

            Assert.True(new CameraUnLockAction().GetValue());
            // Captured right after unlocking; the gate then moves to the other side and the
            // rotation must not follow.
            Quaternion held = camera.transform.rotation;
            gate.position = new Vector3(-4, 0, 6);
            GameBoot.Run(1);
            Assert.Equal(held, camera.transform.rotation);
        }

        [Fact]
        public void TransformMovesAndTurnsAtOnceAndEndsWithTheLongerOfTheTwo()
        {
            FreeRoam();
            GameCamera camera = Game.MainCamera;
            camera.Mode = GameCamera.CameraMode.Custom;
            bool done = false;
            new CameraTransformAction
            {
                position = new Vector3(0, 3, 3), moveDuration = 0.5f,
                rotation = new Vector3(20, 0, 0), isRotate = true, rotateDuration = 1f,
                onCompleted = () => done = true,
            }.Start();

            // Forty frames pass the 0.5 s move but not the 1 s turn, so the position is reached
            // while onCompleted waits; 25 more frames end the turn.
            GameBoot.Run(40);
            Assert.True(Near(new Vector3(0, 3, 3), camera.transform.position));
            Assert.False(done);
            Assert.NotEqual(Quaternion.Euler(20, 0, 0), camera.transform.rotation);
            GameBoot.Run(25);
            Assert.True(done);
            Assert.True(Near(new Vector3(20, 0, 0), camera.transform.eulerAngles));
        }
    }
}
