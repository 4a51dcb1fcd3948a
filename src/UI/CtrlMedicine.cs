/*
 * Lists the elixirs that the currently selected character may take and asks for confirmation
 * before use. OnCharacterChanged stores the mapping. OnShow and ConfirmUseProps both read that
 * mapping, so a character must be set before either one runs. OnShow rebuilds the inherited sort
 * list from the inventory and marks battle-only items as unavailable. ConfirmUseProps fills the
 * confirmation text with the character's name and the selected item.
 */
using System.Collections.Generic;

using Fenratro;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class CtrlMedicine : CtrlFormInventory
    {
        #region 繼承

        private const string confirmHintId = "SecondaryInterface0511";   // 是否確定為{0}武功療養?
        protected override string conditionFailHintId => "SecondaryInterface0512";

        protected UIMedicine view { get => this.baseView as UIMedicine; set => this.baseView = value; }


        public CtrlMedicine(UIMedicine view) : base(view) { }

        public override void OnShow()    // 繼承
        {
            sort.Clear();
            // 生成藥品列表
            foreach (var item in GameData.Inventory)
            {
                string id = item.Key;
                Props props = this.Data.Get<Props>(id);
                if (props == null) continue;

                // 判斷道具是否為藥品類
                if (props.PropsCategory != PropsCategory.Elixir) continue;

                bool isCanUse = false;
                // A null CanUseID fails the is test and falls to the else branch, so it is treated
                // as no restriction, the same as an empty list.
                if (props.CanUseID is List<string>)
                {
                    if (props.CanUseID.Count == 0)
                    {
                        isCanUse = true;
                    }
                    else
                    {
                        for (int i = 0; i < props.CanUseID.Count; i++)
                        {
                            string canUseId = props.CanUseID[i];
                            // Only an exact, non-empty match with the current character's id
                            // allows use. For example, CanUseID ["a","b"] and mapping.Id "b" gives
                            // true.
                            if (!canUseId.IsNullOrEmpty() && canUseId == mapping.Id)
                            {
                                isCanUse = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    isCanUse = true;
                }

                if (isCanUse)
                {
                    var propsInfo = new PropsInfo(id);
                    // Battle-time items stay in the list but are marked AllUnavailable. Every
                    // other item is Available.
                    propsInfo.ConditionStatus = props.UseTime == PropsUseTime.Battle ? PropsInfo.PropsConditionStatus.UseTimeFail_AllUnavailable : PropsInfo.PropsConditionStatus.Available;
                    sort.Add(propsInfo);
                }
            }

            view.UpdateProps(sort.Count);
            if (!(sort.Count > 0))  // 當 UI沒有道具時
                view.UpdatePropsIntroduction(null);
        }

        #endregion

        public void OnCharacterChanged(CharacterMapping mapping) => this.mapping = mapping;


        /// <summary>
        /// 當道具選項確認按鈕被按下時
        /// </summary>
        public override void ConfirmUseProps()
        {
            string confirmMessage = this.Data.Get<StringTable>(confirmHintId)?.Text;

            // The display name is the surname followed directly by the given name, with no
            // separator.
            string mappingName = GameData.Exterior[mapping.ExteriorId].SurName + GameData.Exterior[mapping.ExteriorId].Name;
            // propsIndex picks the entry in sort that is selected. {0} receives the character name
            // and {1} the item name.
            confirmMessage = string.Format(confirmMessage, mappingName, sort[propsIndex].Item.Name);

            view.OpenConfirmWindow(confirmMessage);
        }
    }
}
