/*
 * Succeeds when the unit on the given grid cell belongs to the chosen faction, and describes the
 * check using the faction's DisplayName when one exists.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/格子上有陣營")]
    public class BattleFactorCellFaction : ConditionNode
    {
        [InputField("陣營", false)] public FenratroData.Faction faction;

        [InputField("格子編號", false)] public int cellIndex;

        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            var cell = WuxiaBattleManager.GridGenerator[cellIndex];
            // An empty or missing cell returns Failure, not Error.
            if (cell == null || cell.Unit == null) return Status.Failure;

            if (cell.Unit.faction == faction) return Status.Success;

            return Status.Failure;
        }

        public override string ToString()
        {
            // The attribute is looked up on the enum field whose name matches the value. Without
            // one, the text shows the raw enum name followed by the faction word.
            var att = faction.GetType()?.GetField(faction.ToString())?.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (att != null && att.Length > 0)
            {
                return $" {cellIndex} 格子上 有{(att[0] as DisplayNameAttribute).Name}";
            }

            return $" {cellIndex} 格子上 有{faction}陣營";
        }
    }
}
