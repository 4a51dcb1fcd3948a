/*
 * Battle result panel. Show and Hide both reset it. SetWinLose plays the success or failure
 * animation. Rewards appear and clicks are accepted only after that animation reports it has
 * finished. A click then runs the caller's callback and hides the panel.
 */
using Fenratro.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI {

    public class WGBattleSettlement : UIWidget {
        public WGAnimationFinish Success;
        public WGAnimationFinish Failure;
        public GameObject HotKey;

        private bool IsAnimationFinish = false;

        public WGRewardList RewardAll;

        private Action OnClick;

        public override void Show() {
            base.Show();
            ResetBattleSettlement();
        }

        public override void Hide() {
            base.Hide();
            ResetBattleSettlement();
        }

        public void ResetBattleSettlement() {
            Success.gameObject.SetActive(false);
            // The finish callbacks are reassigned on every reset, so both animations report back
            // here.
            Success.onAnimationFinish = OnAnimationFinish;
            Failure.gameObject.SetActive(false);
            Failure.onAnimationFinish = OnAnimationFinish;
            HotKey.SetActive(false);
            IsAnimationFinish = false;
            RewardAll.gameObject.SetActive(false);
        }

        public void SetWinLose(WinLoseType type, System.Action callBack ,List<BattleDropProp> list) {
            OnClick = callBack;
            if (type == WinLoseType.Win) {
                // Only a win passes the drop list. A loss passes null to SetReward.
                RewardAll.SetReward(list);
                Success.gameObject.SetActive(true);
            } else {
                RewardAll.SetReward(null);
                Failure.gameObject.SetActive(true);
            }
        }

        public void OnAnimationFinish() {
            RewardAll.gameObject.SetActive(true);
            IsAnimationFinish = true;
        }

        public void OnBattleSettlementClick() {
            if (!IsAnimationFinish)
                return;
            OnClick?.Invoke();
            // Hide resets the panel, which clears IsAnimationFinish again.
            Hide();
        }
    }
}
