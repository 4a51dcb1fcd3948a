/*
 * Compares the battle manager's current turn against the configured value, and describes that
 * comparison as text for display.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/回合數")]
    public class BattleFactorTurn : CompareCondition
    {
        public override string ToString()
        {
            switch (op)
            {
                case Operator.GreaterThen:
                    return $"超過第 {value} 回合";
                case Operator.Equal:
                    return $"等於第 {value} 回合";
                case Operator.LessThen:
                    return $"小於第 {value} 回合";
                case Operator.NotEqual:
                    return $"不等於第 {value} 回合";
            }

            return string.Empty;
        }

        protected override int GetProperty()
        {
            // Without a battle manager the turn reads as -1, so GreaterThen with any value of -1
            // or more fails, and LessThen 1 succeeds.
            return WuxiaBattleManager ? WuxiaBattleManager.Turn : -1;
        }
    }
}
