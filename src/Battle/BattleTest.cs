/*
 * Test component with editor context-menu actions: start a battle by id, set and clear platform
 * achievements, and an on-screen button for each quality level.
 */
using UnityEngine;
using DG.Tweening;
using Fenratro.Flow;

namespace Fenratro.Battle
{
    public class BattleTest : MonoBehaviour
    {
        public string battle;

        [ContextMenu("開始戰鬥")]
        public void StartBattle()
        {
            // Only battleId is set on the new action before GetValue is called.
            var battleAction = new BattleAction();
            battleAction.battleId = battle;
            battleAction.GetValue();
        }

        [ContextMenu("Bug測試")]
        public void bug_test()
        {
            var pos = Vector3.zero;
            // Reads the x component through Vector3's index accessor, where 0 is x.
            var x = pos[0];
        }

        [ContextMenu("測試成就")]
        public void NEW_ACHIEVEMENT_TEST()
        {
            // The two trailing arguments are passed as equal progress values.
            Game.Platform.SetAchievement("NEW_ACHIEVEMENT_TEST", 1, 1);
        }

        [ContextMenu("測試成就2")]
        public void TEST2()
        {
            Game.Platform.SetAchievement("ach0002", 200, 200);
        }

        [ContextMenu("清除成就")]
        public void ClearAchievement()
        {
            // Clears the two test achievements plus two more ids.
            Game.Platform.ClearAchievement("NEW_ACHIEVEMENT_TEST");
            Game.Platform.ClearAchievement("ach0002");
            Game.Platform.ClearAchievement("ac9000101_07");
            Game.Platform.ClearAchievement("ac9000104_00");
        }

        private void OnGUI()
        {
            var names = QualitySettings.names;

            GUILayout.BeginVertical();
            for (int i = 0; i < names.Length; i++)
            {
                // Button index i matches the position in QualitySettings.names, and
                // SetQualityLevel's second argument applies the expensive changes as well.
                if (GUILayout.Button(names[i]))
                {
                    QualitySettings.SetQualityLevel(i, true);
                }
            }
            GUILayout.EndVertical();
        }
    }
}
