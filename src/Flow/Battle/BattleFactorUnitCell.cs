/*
 * Succeeds when the unit standing on the given grid cell has exactly the configured unit id.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/格子上有unit")]
    public class BattleFactorUnitCell : ConditionNode
    {
        [InputField("unitID", false)] public string unitId = string.Empty;

        [InputField("格子編號", false)] public int cellIndex;

        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            var cell = WuxiaBattleManager.GridGenerator[cellIndex];
            // An empty or missing cell yields Error here, while BattleFactorCellFaction treats the
            // same case as Failure; a different unit on the cell yields Failure.
            if (cell == null || cell.Unit == null) return Status.Error;

            if (cell.Unit.UnitID == unitId) return Status.Success;
            return Status.Failure;
        }

        public override string ToString()
        {
            return $"{unitId} 站在 {cellIndex} 格子上";
        }
    }
}
