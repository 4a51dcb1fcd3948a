/*
 * Shows the count and price of an alchemy purchase and switches to a warning look when a tip text
 * is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class AlchemyDealInfo
    {
        public string NeedMoney;
        public string BuyCount;
        public string TipText;
    }

    public class WGAlchemyDeal : UIWidget
    {

        #region Attributes
        public WGText BuyCount;
        public WGText NeedMoney;
        public WGText Tip;
        public Color normalColor;
        public Color tipColor;
        #endregion

        #region Public Method

        public void UpdateWidget(AlchemyDealInfo info)
        {
            BuyCount.Text = info.BuyCount;
            NeedMoney.Text = info.NeedMoney;

            // A non-empty tip colors the count with tipColor and shows the tip. An empty one
            // restores normalColor and hides the tip, leaving its old text in place.
            if (!info.TipText.IsNullOrEmpty())
            {
                BuyCount.Color = tipColor;
                Tip.Text = info.TipText;
                Tip.gameObject.SetActive(true);
            }
            else
            {
                BuyCount.Color = normalColor;
                Tip.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
