// The editor scenes of the author's tools, which only the Unity editor opens: each makes the objects
// its scene holds, with the values set on them there, once the game has booted; they stay while the
// game loads its scenes. The player stages the one its second argument names; the tests stage
// through here too.
using System;
using System.Linq;
using System.Reflection;
using Fenratro;
using Fenratro.Animation;
using Fenratro.Battle;
using Fenratro.UI;
using Fenratro.Unit.Test;
using UnityEngine;

namespace Player
{
    public static class EditorScenes
    {
        public static void Stage(string scene)
        {
            switch (scene)
            {
                case "AnimEffectEditor": AnimEffectEditor(); break;
                case "AppearanceEditor": AppearanceEditor(); break;
                case "TestTools": TestTools(); break;
                default: throw new ArgumentException($"no editor scene {scene} (AnimEffectEditor, AppearanceEditor, TestTools)");
            }
        }

        /// <summary>A battle grid and the object that names the attacker's and the defender's models on two of its
        /// cells; on Start it loads them and opens UIAnimEffectEditor.</summary>
        public static AnimEffectEditorInfo AnimEffectEditor()
        {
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

            var go = new GameObject("AnimEffectEditor");
            go.SetActive(false);
            var info = go.AddComponent<AnimEffectEditorInfo>();
            info.Grid = grid;
            info.AttackerPos = grid.HexInfoList["2,0,-2"].CellNumber;
            info.DefenderPos = grid.HexInfoList["0,0,0"].CellNumber;
            info.EffectPoint = new GameObject("EffectPoint");
            info.HitPoint = new GameObject("HitPoint");
            go.SetActive(true);
            Keep(gridGo, go, info.EffectPoint, info.HitPoint);
            return info;
        }

        /// <summary>Nothing in the game opens the appearance editor: its scene's form is opened as the UI opens a form.</summary>
        public static UIAppearanceEditor AppearanceEditor() => Game.UI.Open<UIAppearanceEditor>();

        /// <summary>The objects of the test tools; they act on the game's data and world as these stand.</summary>
        public static void TestTools()
        {
            var commissions = new GameObject("CommissionManagerTest");
            commissions.AddComponent<CommissionManagerTest>();
            var battle = new GameObject("BattleTest");
            battle.AddComponent<BattleTest>().battle = "bta_0001";
            var octTree = new GameObject("OctTreeTest");
            octTree.SetActive(false);
            octTree.AddComponent<OctTreeTest>().range = 10;
            octTree.SetActive(true);
            Keep(commissions, battle, octTree);
        }

        /// <summary>Runs the [ContextMenu] item of a component on the object, as the editor's context menu does (an
        /// exception is logged); the component's type and method, or null when none has that item.</summary>
        public static string RunMenuItem(GameObject holder, string item)
        {
            foreach (MonoBehaviour component in holder.GetComponents<MonoBehaviour>())
                foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (method.GetCustomAttributes<ContextMenu>().Any(menu => menu.menuItem == item))
                    {
                        try { method.Invoke(component, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                        return component.GetType().Name + "." + method.Name;
                    }
            return null;
        }

        static void Keep(params GameObject[] roots)
        {
            foreach (GameObject root in roots)
                UnityEngine.Object.DontDestroyOnLoad(root);
        }
    }
}
