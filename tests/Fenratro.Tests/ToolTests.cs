/*
 * Runs the test-tool scene's helper components inside the booted game and checks their results:
 * the commission logger's console output, the octree walker's visible spheres and the battle
 * starter's battle. Each test starts the game, loads the tools scene through
 * EditorScenes.TestTools and runs one frame, so the tools' components exist before they are looked
 * up.
 */
using System;
using System.IO;
using System.Linq;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.Unit.Test;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Fenratro.Tests
{
    public class ToolTests
    {
        [Fact]
        public void CommissionManagerTestLogsTheShownAndThePassedCommissions()
        {
            GameBoot.Start();
            // Marks qc003 passed before the tools scene loads, so it is the one passed commission
            // the tool can log.
            Game.GameData.Quest.Passed.Add("qc003");
            EditorScenes.TestTools();
            GameBoot.Run(1);
            GameObject tool = UnityEngine.Object.FindObjectOfType<CommissionManagerTest>().gameObject;

            var log = new StringWriter();
            TextWriter console = Console.Out;
            // Console output goes into a StringWriter; the finally puts the real writer back even
            // when an assert inside fails.
            Console.SetOut(log);
            try
            {
                // Its context-menu items, as the editor's context menu runs them.
                Assert.NotNull(EditorScenes.RunMenuItem(tool, "取得已完成傳書任務"));
                // The marker splits the output: lines before it come from the first menu item,
                // lines after it from the second.
                log.WriteLine("--");
                Assert.NotNull(EditorScenes.RunMenuItem(tool, "取得目前傳書任務"));
            }
            finally
            {
                Console.SetOut(console);
            }

            // Passed: qc003. Shown: commission types only (not the Main qc004), not passed, and
            // whose show condition holds (qc002's does not).
            string[] lines = log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            int split = Array.IndexOf(lines, "--");
            Assert.Equal(new[] { "Inn shift" }, lines.Take(split));
            string[] shown = lines.Skip(split + 1).ToArray();
            Assert.Contains("Letter to the teacher", shown);
            Assert.DoesNotContain("Hidden chore", shown);
            Assert.DoesNotContain("Main road", shown);
            Assert.DoesNotContain("Inn shift", shown);
        }

        [Fact]
        public void OctTreeTestShowsOnlyTheSpheresInItsRangeEachFrame()
        {
            GameBoot.Start();
            EditorScenes.TestTools();
            GameBoot.Run(1);
            var tool = UnityEngine.Object.FindObjectOfType<OctTreeTest>();
            GameObject go = tool.gameObject;
            GameObject[] spheres = SceneManager.GetActiveScene().GetRootGameObjects()
                .Where(g => g.name.StartsWith("Sphere (")).ToArray();
            // Counts the root spheres the tool made, which must be exactly tool.count.
            Assert.Equal(tool.count, spheres.Length);

            foreach (Vector3 at in new[] { Vector3.zero, new Vector3(6, 0, -4) })
            {
                go.transform.position = at;
                GameBoot.Run(1);
                // The expected set is the spheres within walkerRange of the new position,
                // inclusive; a sphere at exactly walkerRange counts as in range.
                var inRange = spheres.Where(s => Vector3.Distance(s.transform.position, at) <= tool.walkerRange).ToArray();
                Assert.NotEmpty(inRange);
                Assert.Equal(inRange.OrderBy(s => s.name), tool.result.OrderBy(s => s.name));
                // Sorting by name makes order irrelevant; the active spheres must equal the
                // in-range set, so every sphere out of range has been hidden.
                Assert.Equal(inRange.OrderBy(s => s.name), spheres.Where(s => s.activeSelf).OrderBy(s => s.name));
            }
        }

        [Fact]
        public void BattleTestStartsTheBattleItNamesFromTheWorld()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            EditorScenes.TestTools();
            GameBoot.Run(1);

            BattleTest tool = UnityEngine.Object.FindObjectOfType<BattleTest>();
            Assert.NotNull(EditorScenes.RunMenuItem(tool.gameObject, "開始戰鬥"));
            // Runs up to 600 frames until the battle machine reaches UnitMenu; the ?. covers
            // frames before the machine exists.
            for (int i = 0; i < 600 && !(Game.BattleStateMachine?.CurrentState is UnitMenu); i++) GameBoot.Run(1);
            Assert.Equal("InBattle", GameBoot.State);
            Assert.Equal(tool.battle, Game.BattleStateMachine.BattleManager.BattleArea.Id);
        }
    }
}
