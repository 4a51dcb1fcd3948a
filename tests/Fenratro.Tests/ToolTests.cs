using System;
using System.IO;
using System.Linq;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.Unit.Test;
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
            Game.GameData.Quest.Passed.Add("qc003");
            var tool = new GameObject("CommissionManagerTest").AddComponent<CommissionManagerTest>();
            GameBoot.Run(1);

            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                tool.GetPressCommission();
                log.WriteLine("--");
                tool.GetCommission();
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
            var go = new GameObject("OctTreeTest");
            go.SetActive(false);
            var tool = go.AddComponent<OctTreeTest>();
            tool.range = 10;
            go.SetActive(true);
            GameBoot.Run(1);
            GameObject[] spheres = SceneManager.GetActiveScene().GetRootGameObjects()
                .Where(g => g.name.StartsWith("Sphere (")).ToArray();
            Assert.Equal(tool.count, spheres.Length);

            foreach (Vector3 at in new[] { Vector3.zero, new Vector3(6, 0, -4) })
            {
                go.transform.position = at;
                GameBoot.Run(1);
                var inRange = spheres.Where(s => Vector3.Distance(s.transform.position, at) <= tool.walkerRange).ToArray();
                Assert.NotEmpty(inRange);
                Assert.Equal(inRange.OrderBy(s => s.name), tool.result.OrderBy(s => s.name));
                Assert.Equal(inRange.OrderBy(s => s.name), spheres.Where(s => s.activeSelf).OrderBy(s => s.name));
            }
        }

        [Fact]
        public void BattleTestStartsTheBattleItNamesFromTheWorld()
        {
            GameBoot.BootToMainMenu();
            GameBoot.NewGame();
            var tool = new GameObject("BattleTest").AddComponent<BattleTest>();
            tool.battle = "bta_0001";
            GameBoot.Run(1);

            tool.StartBattle();
            for (int i = 0; i < 600 && !(Game.BattleStateMachine?.CurrentState is UnitMenu); i++) GameBoot.Run(1);
            Assert.Equal("InBattle", GameBoot.State);
            BattleStateMachine fsm = Game.BattleStateMachine;
            string[] Units(Faction side) => fsm[side].Select(u => u.UnitID).OrderBy(id => id, StringComparer.Ordinal).ToArray();
            Assert.Equal(new[] { "Player", "btl_ally01" }, Units(Faction.Player));    // bts_0001: party0 (the hero) and btl_ally01
            Assert.Equal(new[] { "btl_enemy01", "btl_enemy02" }, Units(Faction.Enemy));
        }
    }
}
