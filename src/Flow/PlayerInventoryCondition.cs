/*
 * Compares how many of one props id the player holds, through the Comparator; the check is false
 * outside play mode or with an empty id.
 */
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("條件/檢查 Player 背包"), MenuOrder(0x49C)]
    public class PlayerInventoryCondition : Comparator
    {
        [InputField("Props編號")]
        public string id;

        public override bool GetValue()
        {
            if (!Application.isPlaying || string.IsNullOrEmpty(id)) return false;
            return Execute(Game.GameData.Inventory.PropsCount(id));
        }

        public override string ToString() => $"檢查道具{id}的數量{base.ToString()}";
    }
}
