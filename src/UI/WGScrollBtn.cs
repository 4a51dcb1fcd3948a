/*
 * Base scroll-list entry. It is filled from a ScrollInfo passed as the first argument, and its
 * icon, name and remark colours depend on whether the entry's condition passes. Every serialized
 * widget is optional and skipped when unassigned, and a null argument hides the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ninject;
using Fenratro.Controller;
namespace Fenratro.UI
{
    public class WGScrollBtn : WGTabBtn, IScrollItme
    {
        [SerializeField] protected WGImage itemIcon;
        [SerializeField] protected WGText itemName;
        [SerializeField] protected WGImage remarkIcon;
        [SerializeField] protected WGText remark;
        [SerializeField] protected GameObject sign;

        [SerializeField] protected Color iconConditionPass;
        [SerializeField] protected Color nameConditionPass;
        [SerializeField] protected Color remarkConditionPass;
        [SerializeField] protected Color conditionFail;

        public virtual void UpdateWidget(params object[] obj)
        {
            if(obj != null)
            {
                // A failed condition uses conditionFail for all three colours; a passing one uses
                // the three separate pass colours.
                var info = obj[0] as ScrollInfo;
                Color icon, name, remark;

                if(info.IsConditionPass)
                {
                    icon = iconConditionPass;
                    name = nameConditionPass;
                    remark = remarkConditionPass;
                }
                else
                {
                    icon = name = remark = conditionFail;
                }

                if(itemIcon != null)
                {
                    itemIcon.Color = icon;
                    itemIcon.Sprite = info.ItemIcon;
                }

                if(itemName != null)
                {
                    itemName.Color = name;
                    itemName.Text = info.ItemName;
                }

                if(this.remark != null)
                {
                    this.remark.Color = remark;
                    this.remark.Text = info.Remark;
                    // The remark icon is coloured only when the remark label itself is assigned.
                    if (this.remarkIcon != null)
                        this.remarkIcon.Color = remark;
                }

                if(sign != null)
                    sign.SetActive(info.IsShowSign);
                Show();
                return;
            }
            Hide();
        }

    }

    /// <summary>
    /// Data for one scroll entry; by default the condition passes and no sign is shown.
    /// </summary>
    public class ScrollInfo
    {
        public Sprite ItemIcon = null;
        public string ItemName = string.Empty;
        public string Remark = string.Empty;
        public bool IsConditionPass = true;
        public bool IsShowSign = false;
    }
}
