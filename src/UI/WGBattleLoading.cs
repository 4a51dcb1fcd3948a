/*
 * Loading widget that shows a random tip and replaces it every TipTime seconds while active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGBattleLoading : UIWidget
    {
        private float TipTime = 5f;

        private float TipCount = 0f;

        private int idx = 0;
        public WGText tip;

        public override void Show()
        {
            this.TipCount = 0f;
            this.ChangeTip();
            base.Show(); ;
        }

        public override void Hide()
        {
            base.Hide();
        }

        public void ChangeTip()
        {
            tip.Text = UILoading.RandomTip();
        }

        void Update()
        {
            this.TipCount += Time.deltaTime;
            if (this.TipCount >= this.TipTime)
            {
                // Subtracting keeps the overshoot, so 5.02 s becomes 0.02 and the tip changes
                // don't drift later frame by frame.
                this.TipCount -= this.TipTime;
                this.ChangeTip();
            }
        }


    }
}
