/*
 * Runs an inventory list form over the sort list of PropsInfo: OnShow gives the view the entry
 * count, UpdatePropsBtn fills each scroll row, and UpdateIntroduction records the selection and
 * shows its details. CheckPropsCondition then either uses the selected item on the character that
 * mapping points to or shows the fail hint. OnHide clears the list and the selection, so sort must
 * be filled again before the next OnShow.
 */
using System.Collections.Generic;
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 道具列表表單的控制器: 列出 sort 中的道具, 顯示選中道具的說明, 檢查條件後為 mapping 的角色使用道具.
    /// </summary>
    public class CtrlFormInventory : CtrlFrom
    {
        protected UIFormInventory baseView;

        protected UIFormInventory m_View { get => baseView; set => baseView = value; }

        /// <summary>
        /// Entries in display order; scroll item indexes and propsIndex both point into this list.
        /// </summary>
        protected List<PropsInfo> sort = new List<PropsInfo>();

        /// <summary>
        /// Character that UseProps applies items to; while null, UseProps does nothing.
        /// </summary>
        protected CharacterMapping mapping;

        /// <summary>
        /// -1 means nothing selected.
        /// </summary>
        protected int propsIndex = -1;

        /// <summary>
        /// 條件不符時的提示字串編號, 空字串時不提示.
        /// </summary>
        protected virtual string conditionFailHintId => string.Empty;

        public CtrlFormInventory(UIFormInventory view)
        {
            baseView = view;
        }

        public virtual void OnShow()
        {
            baseView.UpdateProps(sort.Count);
            // An empty list has nothing to select, so the details panel is cleared with null.
            if (sort.Count <= 0)
                baseView.UpdatePropsIntroduction(null);
        }

        public virtual void OnHide()
        {
            sort.Clear();
            propsIndex = -1;
        }

        public void UpdatePropsBtn(IScrollItme item)
        {
            // Rows outside the list, or whose id matches no Props, are left as they were.
            if (item == null || item.Index < 0 || item.Index >= sort.Count) return;
            PropsInfo propsInfo = sort[item.Index];
            Props props = propsInfo.Item;
            if (props == null) return;
            var info = new ScrollInfo();
            info.ItemName = props.Name;
            info.ItemIcon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory));
            info.Remark = Inventory.PropsCount(props.Id).ToString();
            info.IsConditionPass = propsInfo.IsConditionPass;
            // The new sign shows only while the inventory entry still has IsNew set;
            // UpdateIntroduction clears it.
            info.IsShowSign = Inventory.ContainsKey(props.Id) && Inventory[props.Id].IsNew;
            item.UpdateWidget(info);
        }

        public void UpdateIntroduction(int index)
        {
            // The index is stored before the range check, so a bad index still replaces the
            // selection; the methods that act on it check the range again.
            propsIndex = index;
            if (propsIndex < 0 || propsIndex >= sort.Count)
            {
                Debug.LogError($"Inventory 的 Scroll 給出的Index出現問題, Index: {propsIndex}");
                return;
            }
            Props props = sort[propsIndex].Item;
            var info = new PropsIntroductionInfo();
            info.PropsName = props.Name;
            info.PropsCategory = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory));
            info.Description = props.Description;
            info.EffectDescription = props.PropsEffectDescription;
            info.ConditionDescription = GetPropsConditionDescripition(props);
            if (Inventory.ContainsKey(props.Id))
                Inventory[props.Id].IsNew = false;
            baseView.UpdatePropsIntroduction(info);
        }

        /// <summary>
        /// 選中的道具可用時確認使用, 否則開啟條件不符的提示.
        /// </summary>
        public void CheckPropsCondition()
        {
            if (propsIndex < 0 || propsIndex >= sort.Count) return;
            // ConfirmUseProps is virtual, so a derived controller can put a step between a passing
            // check and UseProps.
            if (sort[propsIndex].IsConditionPass)
            {
                ConfirmUseProps();
                return;
            }
            // With the base empty hint id, no text is found and no window opens.
            string message = conditionFailHintId.IsNullOrEmpty() ? null : Data.Get<StringTable>(conditionFailHintId)?.Text;
            if (!message.IsNullOrEmpty())
                baseView.OpenConditionFailWindow(message);
        }

        public virtual void ConfirmUseProps()
        {
            UseProps();
        }

        /// <summary>
        /// 為 mapping 的角色使用選中的道具.
        /// </summary>
        public void UseProps()
        {
            if (mapping == null || propsIndex < 0 || propsIndex >= sort.Count) return;
            GameData.Inventory.UseProps(sort[propsIndex].Id, GameData.Character[mapping.InfoId]);
        }
    }
}
