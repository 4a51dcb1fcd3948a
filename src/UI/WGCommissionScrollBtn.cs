/*
 * Scroll entry for commissions, extending WGScrollBtn with a title label. It uses the same
 * pass/fail colour scheme as the base class but does not set the icon sprite.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGCommissionScrollBtn : WGScrollBtn
    {
        [SerializeField]
        WGText title;

        /// <summary>
        /// A null argument hides the entry. Otherwise obj[0] must be a CommissionScrollInfo; it is
        /// cast with as, so another type gives null. Failing the condition paints every label in
        /// the single fail colour. The title takes the remark colour.
        /// </summary>
        public override void UpdateWidget(params object[] obj)
        {
            if (obj != null)
            {
                var info = obj[0] as CommissionScrollInfo;
                Color icon, name, remark;

                if (info.IsConditionPass)
                {
                    icon = iconConditionPass;
                    name = nameConditionPass;
                    remark = remarkConditionPass;
                }
                else
                {
                    icon = name = remark = conditionFail;
                }

                if (itemIcon != null)
                {
                    itemIcon.Color = icon;
                }

                if (title != null)
                {
                    title.Color = remark;
                    title.Text = info.Title;
                }

                if (itemName != null)
                {
                    itemName.Color = name;
                    itemName.Text = info.ItemName;
                }

                if (this.remark != null)
                {
                    this.remark.Color = remark;
                    this.remark.Text = info.Remark;
                    if (this.remarkIcon != null)
                        this.remarkIcon.Color = remark;
                }

                if (sign != null)
                    sign.SetActive(info.IsShowSign);
                Show();
                return;
            }
            Hide();
        }

    }

    public class CommissionScrollInfo : ScrollInfo
    {
        public string Title = string.Empty;
    }
}
