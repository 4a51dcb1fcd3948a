using System.IO;
using System.Linq;
using System.Text;
using Fenratro.Actor;
using Fenratro.Animation;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.UI;
using FileHelpers;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Fenratro.Tests
{
    public class EditorTests
    {
        // The editors read and write the project's asset folders under Application.dataPath (Unity's Assets/);
        // player/Assets ships the ones they list beside the program, as blank placeholders.
        static string Assets(string path) => Application.dataPath + "/" + path;

        /// <summary>Opens a dropdown of the form and clicks one of its items ("Item 1: text").</summary>
        static void Pick(Component form, string drop, string item)
        {
            GameBoot.Click(form, drop, 0);
            GameBoot.Click(form, drop + "/Dropdown List/" + item, 0);
        }

        /// <summary>Picks a node type in the event list and adds it at the current time with the list's button.</summary>
        static void AddEvent(Component form, string item)
        {
            Pick(form, "Info/Start/EventList/Drop", item);
            GameBoot.Click(form, "Info/Start/EventList/Use", 0);
        }

        [Fact]
        public void AnimEffectEditorAddsEventsAtTheCurrentTimeAndPlaysThemOnTheTwoModels()
        {
            GameBoot.Start();
            AnimEffectEditorInfo info = EditorScenes.AnimEffectEditor();
            GameBoot.Run(1);

            // Start put the two models on their cells, facing each other, and opened the form.
            var form = Object.FindObjectOfType<UIAnimEffectEditor>();
            Assert.True(form.gameObject.activeInHierarchy);
            WuxiaCell attackerCell = info.Grid.HexInfoList["2,0,-2"], defenderCell = info.Grid.HexInfoList["0,0,0"];
            Assert.Equal(attackerCell, info.AttackerUnit.Cell);
            Assert.Equal(defenderCell.transform.position, info.DefenderModel.transform.position);
            Vector3 toDefender = (defenderCell.transform.position - attackerCell.transform.position).normalized;
            Assert.True(Vector3.Dot(info.AttackerModel.transform.forward, toDefender) > 0.99f);

            // Clips are blank placeholders with no length: this one is given 2 s. Picked, it is the track's
            // length; the time bar at its middle poses the attacker in the editor's state 1 s in.
            info.AttackerController.GetAnimationClip("btl_strike").length = 2;
            Pick(form, "Info/Start/AnimList/Drop", "Item 1: btl_strike");
            form.TimeBar.value = 0.5f;
            Assert.True(info.AttackerController.Animator.GetCurrentAnimatorStateInfo(0).IsName("editor"));

            // A hit and a move added at the current time; the move, in the node panel, goes in front of the target, facing him.
            AddEvent(form, "Item 3: 打擊節點");
            AddEvent(form, "Item 5: 位移節點");
            Pick(form, "EventNodePanel/Move/MoveTo/Drop", "Item 1: 目標前");
            Pick(form, "EventNodePanel/Move/FaceTo/Drop", "Item 1: 面對目標");
            Assert.True(form.transform.Find("EventNodePanel/Move/moveDuration/Input").GetComponent<InputField>().SimulateType("0.1"));
            Assert.Equal(new[] { (typeof(BattleAttackEventNode), 1f), (typeof(BattleMoveEventNode), 1f) },
                form.EventNodeList.Select(n => (n.node.GetType(), n.node.time)));
            Assert.Equal(BattleMoveEventNode.FaceTo.Target, ((BattleMoveEventNode)form.EventNodeList[1].node).Face);

            // Play runs the events due by 1 s: the defender is hurt, the attacker moves to the cell in front of him.
            WuxiaCell front = info.Grid.FindTargetFrontCell(attackerCell, defenderCell);
            GameBoot.Click(form, "PlayBar/Play", 0);
            Assert.True(info.DefenderController.Animator.GetBool("Hurt"));
            GameBoot.Run(60);
            Assert.NotEqual(attackerCell, front);
            Assert.Equal(front, info.AttackerUnit.Cell);
            Assert.Equal(front.transform.position.x, info.AttackerModel.transform.position.x, 2);
            Assert.Equal(front.transform.position.z, info.AttackerModel.transform.position.z, 2);

            // The picked move node dragged back a quarter of the track: its time is the 0.5 s that its x stands for, in the panel.
            WGEventNode move = form.EventNodeList[1];
            move.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(-250, 0) });
            Assert.Equal(250f, move.transform.localPosition.x);
            Assert.Equal(0.5f, move.node.time);
            Assert.Equal("Time: 0.5", form.transform.Find("EventNodePanel/Public/toggleTime").GetComponent<Text>().text);
        }

        [Fact]
        public void AnimEffectEditorsAnimListNarrowsToTheNamesHoldingAllTheTypedText()
        {
            GameBoot.Start();
            EditorScenes.AnimEffectEditor();
            GameBoot.Run(1);
            var form = Object.FindObjectOfType<UIAnimEffectEditor>();

            // btl_mend and btl_strike both hold "btl_"; only btl_strike holds the last letter typed as well.
            Assert.True(form.transform.Find("Info/Start/AnimList/Input").GetComponent<InputField>().SimulateType("btl_s"));
            Assert.Equal(new[] { "btl_strike" }, form.transform.Find("Info/Start/AnimList/Drop").GetComponent<Dropdown>().options.Select(o => o.text));
        }

        [Fact]
        public void AnimEffectEditorSavesTheTrackWhereTheGameReadsTracksAndLoadsItBack()
        {
            string folder = Application.dataPath + "/Resources/" + GameConfig.EffectPath;
            string listed = File.ReadAllText(folder + "EffectList.txt");
            try
            {
                GameBoot.Start();
                AnimEffectEditorInfo info = EditorScenes.AnimEffectEditor();
                GameBoot.Run(1);
                var form = Object.FindObjectOfType<UIAnimEffectEditor>();
                info.AttackerController.GetAnimationClip("btl_strike").length = 2;
                Pick(form, "Info/Start/AnimList/Drop", "Item 1: btl_strike");
                AddEvent(form, "Item 3: 打擊節點");
                // The hit coloured red, the colour list's third, on its widget.
                Pick(form, "EventNodePanel/Public/nodeColor/Drop", "Item 2: 紅色");
                Assert.Equal(Color.red, form.EventNodeList[0].Image.color);

                // A sound node with its clip picked; an effect node with its prefab (its name holds '/': picked by index)
                // at the link point 頭, a child Link001 put 2 up the attacker's model, and 1.5 above it, where the effect
                // point marks it and try-play spawns it under that child; then on the target, at its point 腹部.
                AddEvent(form, "Item 2: 音效節點");
                Pick(form, "EventNodePanel/Audio/audioInputDropDown/Drop", "Item 1: BTSE_Turnswitch");
                AddEvent(form, "Item 1: 特效節點");
                GameBoot.Click(form, "EventNodePanel/Effect/effectInputDropDown/Drop", 0);
                Assert.True(EventSystem.Click(form.transform.Find("EventNodePanel/Effect/effectInputDropDown/Drop/Dropdown List").GetChild(1).gameObject));
                Transform head = new GameObject("Link001").transform;
                head.SetParent(info.AttackerModel.transform, false);
                head.localPosition = Vector3.up * 2;
                Assert.True(form.transform.Find("EventNodePanel/Effect/effectPosition/Y/Input").GetComponent<InputField>().SimulateType("1.5"));
                Pick(form, "EventNodePanel/Effect/LinkPoint/Drop", "Item 1: 頭");
                Vector3 above = head.position + Vector3.up * 1.5f;
                Assert.Equal(above, info.EffectPoint.transform.position);
                GameBoot.Click(form, "EventNodePanel/Public/tryPlay", 1);
                Assert.Equal(above, GameObject.Find("effect_buff(Clone)").transform.position);
                Assert.Equal(head, GameObject.Find("effect_buff(Clone)").transform.parent);
                GameBoot.Click(form, "EventNodePanel/Effect/isOnTarget", 0);
                Pick(form, "EventNodePanel/Effect/TargetPoint/Drop", "Item 3: 腹部");

                // The track rebuilt for each node keeps the hit red; picked and dragged past the track's end, it stops
                // there, at the clip's 2 s, after the other two.
                WGEventNode hit = form.EventNodeList[0];
                Assert.Equal(Color.red, hit.Image.color);
                Assert.True(EventSystem.Click(hit.gameObject));
                hit.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(2000, 0) });
                Assert.Equal(CtrlAnimEffectEditor.MaxTimeBar, hit.transform.localPosition.x);

                // Saved under the typed id; New empties the track; the load list's Use loads the saved one back.
                Assert.True(form.transform.Find("Info/Start/EffectID/Input").GetComponent<InputField>().SimulateType("test_track"));
                GameBoot.Click(form, "Info/Start/ButtonBar/Btn1", 0);
                // The effect node's points changed after the save, in the lists too, are not what loads back.
                Assert.True(EventSystem.Click(form.EventNodeList[2].gameObject));
                Pick(form, "EventNodePanel/Effect/LinkPoint/Drop", "Item 5: 右上臂");
                Pick(form, "EventNodePanel/Effect/TargetPoint/Drop", "Item 0: 腳下");
                GameBoot.Click(form, "Info/Start/ButtonBar/Btn0", 0);
                Assert.Empty(form.EventNodeList);
                GameBoot.Click(form, "Info/Start/EffectDesList/Use", 0);
                Assert.Equal(new[] { (typeof(AudioEventNode), 0f), (typeof(EffectEventNode), 0f), (typeof(BattleAttackEventNode), 2f) },
                    form.EventNodeList.Select(n => (n.node.GetType(), n.node.time)));

                // The loaded hit, picked, is red on the track and in the panel's colour list; the sound node is white there.
                var colours = form.transform.Find("EventNodePanel/Public/nodeColor/Drop").GetComponent<Dropdown>();
                Assert.True(EventSystem.Click(form.EventNodeList[2].gameObject));
                Assert.Equal(Color.red, form.EventNodeList[2].Image.color);
                Assert.Equal(2, colours.value);

                // The loaded sound node, picked, shows its own panel alone, with the clip it was saved with.
                Assert.True(EventSystem.Click(form.EventNodeList[0].gameObject));
                Assert.Equal(0, colours.value);
                Assert.Equal(new[] { false, true, false, false }, new[] { "Effect", "Audio", "Shake", "Move" }.Select(n => form.transform.Find("EventNodePanel/" + n).gameObject.activeSelf));
                Assert.Equal("Audio/Sound/Battle/BTSE_Turnswitch.wav", form.transform.Find("EventNodePanel/Audio/audioPath").GetComponent<Text>().text);
                Assert.Equal("Effect_Prefab/0_atk_effect_cn/effect_buff", ((EffectEventNode)form.EventNodeList[1].node).prefabName);

                // The loaded effect node, picked, shows the link point and target point it was saved with.
                Assert.True(EventSystem.Click(form.EventNodeList[1].gameObject));
                var link = form.transform.Find("EventNodePanel/Effect/LinkPoint/Drop").GetComponent<Dropdown>();
                var target = form.transform.Find("EventNodePanel/Effect/TargetPoint/Drop").GetComponent<Dropdown>();
                Assert.Equal((1, 3), (link.value, target.value));
                var effect = (EffectEventNode)form.EventNodeList[1].node;
                Assert.Equal(("Link001", "Link003"), (effect.relativePath, effect.attachPointPath));
                // A new effect node, with no point, shows the first item of each list and is given none.
                AddEvent(form, "Item 1: 特效節點");
                Assert.Equal((0, 0), (link.value, target.value));
                Assert.Equal(new[] { "", "Link001" }, form.EventNodeList.Select(n => n.node).OfType<EffectEventNode>().Select(n => n.relativePath).OrderBy(p => p));

                // The game, booted again, loads it from Config/Effect/ as EffectList.txt names it.
                GameBoot.Start();
                Assert.Equal("Audio/Sound/Battle/BTSE_Turnswitch.wav", ActorController.GetEventTrackByName("test_track").EventList.OfType<AudioEventNode>().Single().clipPath);
            }
            finally
            {
                File.Delete(folder + "test_track.json");
                File.WriteAllText(folder + "EffectList.txt", listed);
            }
        }

        [Fact]
        public void AnimEffectEditorSavesAnEffectPositionThatLoadsBackTheSameUnderACommaDecimalCulture()
        {
            string folder = Application.dataPath + "/Resources/" + GameConfig.EffectPath;
            string listed = File.ReadAllText(folder + "EffectList.txt");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // A system whose numbers read "1,5": the editor takes 1,5 as typed there.
                var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
                comma.NumberFormat.NumberDecimalSeparator = ",";
                comma.NumberFormat.NumberGroupSeparator = ".";
                System.Globalization.CultureInfo.CurrentCulture = comma;
                GameBoot.Start();
                EditorScenes.AnimEffectEditor();
                GameBoot.Run(1);
                var form = Object.FindObjectOfType<UIAnimEffectEditor>();
                Pick(form, "Info/Start/AnimList/Drop", "Item 1: btl_strike");
                AddEvent(form, "Item 1: 特效節點");
                Assert.True(form.transform.Find("EventNodePanel/Effect/effectPosition/Y/Input").GetComponent<InputField>().SimulateType("1,5"));
                Assert.Equal(new Vector3(0, 1.5f, 0), ((EffectEventNode)form.EventNodeList[0].node).position);

                Assert.True(form.transform.Find("Info/Start/EffectID/Input").GetComponent<InputField>().SimulateType("test_track"));
                GameBoot.Click(form, "Info/Start/ButtonBar/Btn1", 0);
                GameBoot.Click(form, "Info/Start/ButtonBar/Btn0", 0);
                GameBoot.Click(form, "Info/Start/EffectDesList/Use", 0);
                Assert.Equal(new Vector3(0, 1.5f, 0), ((EffectEventNode)form.EventNodeList.Single().node).position);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                File.Delete(folder + "test_track.json");
                File.WriteAllText(folder + "EffectList.txt", listed);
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
                var form = EditorScenes.AppearanceEditor();
                GameBoot.Run(1);

                GameBoot.Click(form, "Toolbar/toolbar/Btn0", 0);     // New
                Assert.True(form.transform.Find("Property/id/Input").GetComponent<InputField>().SimulateType("app_test"));
                Assert.True(form.transform.Find("Property/description/Input").GetComponent<InputField>().SimulateType("Test look"));
                // The element model under Character/Male_M fills the part lists; its head and hair are picked.
                Pick(form, "Property/elementModel/Drop", "Item 1: m0000");
                Pick(form, "Property/head/Drop", "Item 1: m0000");
                Pick(form, "Property/hair/Drop", "Item 1: m0000");
                GameBoot.Click(form, "Toolbar/toolbar/Btn2", 0);     // Save

                var rows = new FileHelperEngine<Appearance>(Encoding.UTF8).ReadFile(Assets("Tables/Appearance/app_test.txt"));
                Appearance row = rows.Single();
                Assert.Equal(("app_test", "Test look", Gender.Male, Size.M, "m0000", "m0000", "m0000", ""),
                    (row.Id, row.Description, row.Gender, row.Size, row.ElementModel, row.Head, row.Hair, row.Body));

                // Remove drops the appearance being edited: the next save leaves it out.
                GameBoot.Click(form, "Toolbar/toolbar/Btn0", 0);
                Assert.True(form.transform.Find("Property/id/Input").GetComponent<InputField>().SimulateType("app_gone"));
                GameBoot.Click(form, "Toolbar/toolbar/Btn1", 0);     // Remove
                GameBoot.Click(form, "Toolbar/toolbar/Btn2", 0);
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
