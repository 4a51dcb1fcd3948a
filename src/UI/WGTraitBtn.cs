/*
 * Trait list button that shows a trait's name and cost point from a TraitItemInfo. The colors
 * depend on whether the trait is positive or negative and whether its cost can be paid.
 */
using UnityEngine;
using Fenratro.UI.Component;
using WGUI = UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGTraitBtn : WGBtn
    {
        [SerializeField] protected WGText itemName;
        [SerializeField] protected WGText costPoint;

        [SerializeField] protected Color PositiveTrait;
        [SerializeField] protected Color NegativeTrait;

        [SerializeField] protected Color conditionFail;

        public virtual void UpdateWidget(params object[] obj)
        {
            if (obj != null)
            {
                // The first argument must be a TraitItemInfo, since info is read without a null
                // check.
                var info = obj[0] as TraitItemInfo;
                Color tmpNameColor;
                Color tmpCostPointColor;
                // An unaffordable cost overrides the trait's sign, and both texts use
                // conditionFail. Otherwise, positive traits use PositiveTrait and negative ones
                // NegativeTrait.
                if (info.IsCostEnough)
                {
                    if (info.IsPositiveTrait)
                        tmpNameColor = tmpCostPointColor = PositiveTrait;
                    else
                        tmpNameColor = tmpCostPointColor = NegativeTrait;
                }
                else
                {
                    tmpNameColor = tmpCostPointColor = conditionFail;
                }

                if (itemName != null)
                {
                    itemName.Color = tmpNameColor;
                    itemName.Text = info.ItemName;
                }

                if (costPoint != null)
                {
                    costPoint.Color = tmpCostPointColor;
                    costPoint.Text = info.CostPoint;
                }

                Show();
            }
            else
            {
                Hide();
            }
        }
    }

    public class TraitItemInfo
    {
        /// <summary>
        /// The defaults describe a positive, affordable trait with empty texts.
        /// </summary>
        public string ItemName = string.Empty;
        public string CostPoint = string.Empty;
        public bool IsPositiveTrait = true;
        public bool IsCostEnough = true;
    }
}
