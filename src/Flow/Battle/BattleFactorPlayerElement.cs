/*
 * Checks the element of the player's unit against a chosen element, with exiat inverting the
 * result. It also builds a display sentence that uses the enum's DisplayName when one exists.
 */
using System;
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/主角功體")]
    [Serializable]
    public class BattleFactorPlayerElement : ConditionNode
    {
        [InputField("功體", false)] public FenratroData.Element element;

        [InputField("反向", false)] public bool exiat;

        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            var playerUnit = WuxiaBattleManager.UnitGenerator[GameConfig.Player];
            if (playerUnit == null) return Status.Error;

            // The unit's element is compared as an int, so the enum is cast first; exiat set to
            // true turns a match into Failure and a mismatch into Success.
            bool isMatch = playerUnit.Element == (int)element;
            if (exiat) isMatch = !isMatch;
            return isMatch ? Status.Success : Status.Failure;
        }

        public override string ToString()
        {
            // 為了符合遊戲裡的功體名稱
            string boolStr = exiat ? " 不是 " : " 是 ";
            // {0} is appended outside the interpolated string, so it survives as a placeholder
            // that string.Format later fills with the element name.
            string retstr = $"當 主角功體 {boolStr}" + "{0} ";

            var att = element.GetType()?.GetField(element.ToString())?.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (att != null && att.Length > 0)
            {
                return string.Format(retstr, (att[0] as DisplayNameAttribute).Name);
            }
            else
            {
                return string.Format(retstr, element.ToString());
            }
        }
    }
}
