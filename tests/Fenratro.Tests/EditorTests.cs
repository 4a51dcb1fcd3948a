using System.IO;
using System.Linq;
using System.Text;
using Fenratro.Animation;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.UI;
using FileHelpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Fenratro.Tests
{
    public class EditorTests
    {
        // The editors list the project's asset folders under Application.dataPath (Unity's Assets/); a test
        // writes the folders it needs there and removes them afterwards.
        static string Assets(string path) => Application.dataPath + "/" + path;

        static void Click(Component form, string path) =>
            Assert.True(EventSystem.Click(form.transform.Find(path).gameObject));

        [Fact]
        public void AnimEffectEditorStagesTheTwoModelsOpensItsFormAndPlaysTheTrackEventsOnThem()
        {
            string[] folders = { "Character/All_action/Animation", "Config/AnimationEffectDes", "Audio/Sound/Battle", "Effects" };
            string[] made = folders.Select(f => f.Split('/')[0]).Distinct().Where(f => !Directory.Exists(Assets(f))).ToArray();
            foreach (string f in folders) Directory.CreateDirectory(Assets(f));
            try
            {
                GameBoot.Start();
                // The editor scene: a battle grid and the AnimEffectEditorInfo object that names the two models.
                var gridGo = new GameObject("Grid");
                var cells = new GameObject("Cells");
                cells.transform.SetParent(gridGo.transform);
                var grid = gridGo.AddComponent<WuxiaBattleGrid>();
                grid.Parent = gridGo.transform;
                grid.Grid = cells.transform;
                grid.HexagonPrefab = Game.Resource.Load<GameObject>("Battle/WuxiaCell.prefab");
                grid.HexSize = 1;
                grid.GridRange = 2;
                grid.GenerateGrid();
                WuxiaCell attackerCell = grid.HexInfoList["2,0,-2"], defenderCell = grid.HexInfoList["0,0,0"];

                var go = new GameObject("AnimEffectEditor");
                go.SetActive(false);
                var info = go.AddComponent<AnimEffectEditorInfo>();
                info.Grid = grid;
                info.DefenderModelName = "in0115";
                info.AttackerPos = attackerCell.CellNumber;
                info.DefenderPos = defenderCell.CellNumber;
                info.EffectPoint = new GameObject("EffectPoint");
                info.HitPoint = new GameObject("HitPoint");
                go.SetActive(true);
                GameBoot.Run(1);

                var form = Object.FindObjectOfType<UIAnimEffectEditor>();
                Assert.True(form.gameObject.activeInHierarchy);
                Assert.Equal(attackerCell, info.AttackerUnit.Cell);
                Assert.Equal(defenderCell.transform.position, info.DefenderModel.transform.position);
                Vector3 toDefender = (defenderCell.transform.position - attackerCell.transform.position).normalized;
                Assert.True(Vector3.Dot(info.AttackerModel.transform.forward, toDefender) > 0.99f);

                // The time bar poses the attacker in the editor's animation state at that time.
                form.TimeBar.value = 0.5f;
                Assert.True(info.AttackerController.Animator.GetCurrentAnimatorStateInfo(0).IsName("editor"));

                // A track's hit point hurts the defender; its move node takes the attacker to the cell in front of the defender.
                new BattleAttackEventNode().Execute(info.AttackerModel);
                Assert.True(info.DefenderController.Animator.GetBool("Hurt"));
                WuxiaCell front = grid.FindTargetFrontCell(attackerCell, defenderCell);
                Assert.NotEqual(attackerCell, front);
                new BattleMoveEventNode { Move = BattleMoveEventNode.MoveTo.TargetFront, Face = BattleMoveEventNode.FaceTo.Target, MoveTime = 0.1f }
                    .Execute(info.AttackerModel);
                GameBoot.Run(60);
                Assert.Equal(front, info.AttackerUnit.Cell);
                Assert.Equal(front.transform.position.x, info.AttackerModel.transform.position.x, 2);
                Assert.Equal(front.transform.position.z, info.AttackerModel.transform.position.z, 2);
            }
            finally
            {
                foreach (string f in made) Directory.Delete(Assets(f), true);
            }
        }

        [Fact]
        public void AppearanceEditorSavesItsAppearancesAsTableRowsLeavingOutARemovedOne()
        {
            string folder = Assets("Tables");
            bool had = Directory.Exists(folder);
            try
            {
                GameBoot.Start();
                var form = Game.UI.Open<UIAppearanceEditor>();
                GameBoot.Run(1);

                Click(form, "Toolbar/toolbar/Btn0");     // New
                Assert.True(form.transform.Find("Property/id/Input").GetComponent<InputField>().SimulateType("app_test"));
                Assert.True(form.transform.Find("Property/description/Input").GetComponent<InputField>().SimulateType("Test look"));
                Click(form, "Toolbar/toolbar/Btn2");     // Save

                var rows = new FileHelperEngine<Appearance>(Encoding.UTF8).ReadFile(Assets("Tables/Appearance/app_test.txt"));
                Assert.Equal(("app_test", "Test look"), (rows.Single().Id, rows.Single().Description));

                // Remove drops the appearance being edited: the next save leaves it out.
                Click(form, "Toolbar/toolbar/Btn0");
                Assert.True(form.transform.Find("Property/id/Input").GetComponent<InputField>().SimulateType("app_gone"));
                Click(form, "Toolbar/toolbar/Btn1");     // Remove
                Click(form, "Toolbar/toolbar/Btn2");
                rows = new FileHelperEngine<Appearance>(Encoding.UTF8).ReadFile(Assets("Tables/Appearance/app_test.txt"));
                Assert.Equal(new[] { "app_test" }, rows.Select(r => r.Id));
            }
            finally
            {
                if (!had && Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
