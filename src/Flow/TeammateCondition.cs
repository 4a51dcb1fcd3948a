/*
 * A condition that is true when an NPC's party membership matches the expected state set in
 * isContains.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("條件/檢查隊友是否在隊"), MenuOrder(0x492)]
    public class TeammateCondition : ConditionNode
    {
        [InputField("NPC 編號")]
        public string id;

        [InputField("是否在隊伍中")]
        public bool isContains;

        public override bool GetValue()
        {
            if (!Application.isPlaying || id.IsNullOrEmpty()) return false;
            var contains = Game.GameData.Party.CheckParty(id);
            // Example: with isContains false and the NPC absent from the party, the result is
            // true. When not playing or when the id is empty, the result is false whatever
            // isContains says.
            return contains == isContains;
        }

        public override string ToString()
        {
            string judg = isContains ? "在" : "不在";
            return $"編號 {id} 的 NPC {judg}隊伍中";
        }
    }
}
