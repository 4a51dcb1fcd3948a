/*
 * Drives a martial-arts picker window. It holds one sorted list, of mantras or of skills depending
 * on the chosen column, and feeds its entries to the scroll rows. It also tracks the highlighted
 * entry and, on confirm, writes that entry to the character. SetSortMartialArts must run first,
 * since the other methods read the list it stores. UpdateIntroduction then records the index that
 * ChangeMartialArts applies.
 */
using Fenratro.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlMartialArtsWindow : CtrlFormMartialArts
    {
        /// <summary>
        /// Only one of these two lists is set at a time. SetSortMartialArts nulls the other one
        /// according to the column.
        /// </summary>
        private List<SkillData> sortSkills;
        private List<MantraData> sortMantra;
        private CtrlMartialArts.UISkillColumn skillColumn;
        /// <summary>
        /// Last index passed to UpdateIntroduction. ChangeMartialArts commits the entry at this
        /// position.
        /// </summary>
        private int index;

        protected UIMartialArtsWindow view { get { return UIFormMartialArts as UIMartialArtsWindow; } set { UIFormMartialArts = value; } }
        public CtrlMartialArtsWindow(UIMartialArtsWindow view) : base(view) { }

        public void SetSortMartialArts(MartialArtsWindowInfo martialArtsWindowInfo)
        {
            // mapping is inherited from the base controller and supplies the character id that
            // ChangeMartialArts writes to.
            mapping = martialArtsWindowInfo.Mapping;
            skillColumn = martialArtsWindowInfo.SkillColumn;

            if (skillColumn == CtrlMartialArts.UISkillColumn.Mantra)
            {
                sortSkills = null;
                // For the Mantra column, Sort must hold a List<MantraData>; for every other column
                // it must hold a List<SkillData>, which is the list Count is then read from.
                sortMantra = martialArtsWindowInfo.Sort as List<MantraData>;
                view.UpdateMartialArts(sortMantra.Count);
            }
            else
            {
                sortMantra = null;
                sortSkills = martialArtsWindowInfo.Sort as List<SkillData>;
                view.UpdateMartialArts(sortSkills.Count);
            }
        }

        /// <summary>
        /// Fills one scroll row from the entry at the row's Index in the active list. Each row gets
        /// a ScrollInfo with the item name, the icon and the level text.
        /// </summary>
        public void UpdatemartialArtsBtn(IScrollItme item)
        {
            if (item == null) return;
            if (skillColumn == CtrlMartialArts.UISkillColumn.Mantra)
            {
                var info = sortMantra[item.Index];
                ScrollInfo sc = new ScrollInfo();
                sc.ItemName = info.Item.Name;
                sc.ItemIcon = info.Item.Icon;
                sc.Remark = LevelToString(info.Level);

                item.UpdateWidget(new object[] { sc });
            }
            else
            {
                var info = sortSkills[item.Index];
                ScrollInfo sc = new ScrollInfo();
                sc.ItemName = info.Item.Name;
                sc.ItemIcon = info.Item.Icon;
                sc.Remark = LevelToString(info.Level);

                item.UpdateWidget(new object[] { sc });
            }
        }

        public void UpdateIntroduction(int index)
        {
            
            this.index = index;
            if (skillColumn == CtrlMartialArts.UISkillColumn.Mantra)
            {
                // Logs and skips an index at or past the end of the list, and any index into an
                // empty list. For example, with three entries an index of 3 is rejected.
                if (sortMantra.Count <= 0 || !(index < sortMantra.Count))
                {
                    Debug.LogError(string.Format("MartialArts 的 Scroll 給出的Index出現問題, Index: {0}", index));
                    return;
                }

                UpdateMantraIntroduction(sortMantra[index]);
            }
            else
            {
                if (sortSkills.Count <= 0 || !(index < sortSkills.Count))
                {
                    Debug.LogError(string.Format("MartialArts 的 Scroll 給出的Index出現問題, Index: {0}", index));
                    return;
                }

                UpdateSkillIntroduction(sortSkills[index]);
            }
        }

        public void ChangeMartialArts()
        {
            // Reads the Id from whichever list matches the column, at the index stored by
            // UpdateIntroduction.
            string target = skillColumn == CtrlMartialArts.UISkillColumn.Mantra ? sortMantra[index].Id : sortSkills[index].Id;

            if (skillColumn == CtrlMartialArts.UISkillColumn.Mantra)
            {
                GameData.Character[mapping.InfoId].WorkMantra = target;
            }
            else
            {
                // The UI column is converted through its integer value, so for non-mantra slots
                // UISkillColumn and Data.SkillColumn must share the same numbering.
                int column = (int)skillColumn;
                GameData.Character[mapping.InfoId].SetEquipSkill(((Fenratro.Data.SkillColumn)column), target);
            }
            view.ExecuteResult(true);
        }
    }

    public class MartialArtsWindowInfo
    {
        public CtrlMartialArts.UISkillColumn SkillColumn;
        public object Sort;
        public CharacterMapping Mapping;
    }
}
