/*
 * Adds Inspector context-menu entries that log the item name of each current commission and of
 * each passed commission, read from Game.GameData.Commission.
 */
using System.Collections.Generic;
using Fenratro.Data;
using Fenratro.Manager;
using UnityEngine;

namespace Fenratro.Unit.Test
{
    public class CommissionManagerTest : MonoBehaviour
    {
        [ContextMenu("取得目前傳書任務")]
        public void GetCommission()
        {
            // Logs one line per commission; an empty list logs nothing.
            List<CommissionData> commissions = Game.GameData.Commission.GetCommissionDatas();
            for (int i = 0; i < commissions.Count; i++)
            {
                Debug.Log(commissions[i].Item.Name);
            }
        }

        [ContextMenu("取得已完成傳書任務")]
        public void GetPressCommission()
        {
            List<CommissionData> commissions = Game.GameData.Commission.GetPassedCommission();
            for (int i = 0; i < commissions.Count; i++)
            {
                Debug.Log(commissions[i].Item.Name);
            }
        }
    }
}
