/*
 * Succeeds as soon as any listed unit stands on any listed tile. Both lists are given as
 * comma-separated text and compared through the battle manager's per-unit tile lookup.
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
    [Description("條件/目標到達格子")]
    [Serializable]
    public class BattleFactorCharacterTile : ConditionNode
    {
        [InputField("格子表(多數用 , 分隔)", false)] public string Tiles = string.Empty;

        [InputField("部隊ID表(多數用 , 分隔)", false)] public string IDs = string.Empty;

        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            bool at = false;
            string[] ids = IDs.Split(',');
            string[] tiles = Tiles.Split(',');

            for (int i = 0; i < ids.Length; i++)
            {
                for (int j = 0; j < tiles.Length; j++)
                {
                    var strtile = tiles[j];
                    int tile;
                    // When an entry is not a number, it is skipped and matches no unit.
                    if (!int.TryParse(strtile, out tile)) continue;
                    if (WuxiaBattleManager.GetUnitAtTile(ids[i]) == tile)
                    {
                        at = true;
                        // The break leaves only the tile loop and the id loop keeps running, but
                        // at stays true once it has been set.
                        break;
                    }
                }
            }

            return at ? Status.Success : Status.Failure;
        }

        public override string ToString()
        {
            string str = "目標 " + IDs;
            str += " 走到 格子 " + Tiles;
            return str + " 上";
        }
    }
}
