/*
 * Builds the talent list for the character being shown and serves it to a paged scroll view three
 * entries at a time. OnCharacterChanged fills the shared learned list and tells the view how many
 * pages to create. The view then calls UpdateTalentItem once per page, and each call reads its
 * slice from that list.
 */
using Fenratro.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlStatus : CtrlFrom
    {
        private CharacterMapping mapping;

        private UIStatus view;

        private List<TalentInfo> learned = new List<TalentInfo>();

        private const int PageCount = 3;

        public CtrlStatus(UIStatus view)
        {
            this.view = view;
        }

        public void OnCharacterChanged(CharacterMapping mapping)
        {
            this.mapping = mapping;

            var data = GameData.Character[mapping.InfoId];

            // Returning here happens before the Clear, so a character without traits leaves the
            // previous character's list and page count in place.
            if (data.Trait == null)
                return;

            learned.Clear();
            foreach (var trait_id in data.Trait.Keys)
            {
                var trait = data.Trait[trait_id].Item;
                if (trait == null)
                {
                    Debug.LogError($"找不到Talent資料:{trait_id}");
                    continue;
                }

                TalentInfo talent_info = new TalentInfo
                {
                    Name = trait.Name,
                    Description = trait.Description
                };

                learned.Add(talent_info);
            }
            //為推出一頁資料，第2頁開始擁有左頁箭頭
            view.UpdateTalent(Mathf.CeilToInt((float)learned.Count / PageCount));
        }

        /// <summary>
        /// item-widget
        /// </summary>
        public void UpdateTalentItem(IScrollItme item)
        {
            int index = item.Index;
            List<TalentInfo> select = new List<TalentInfo>();

            // Page p covers entries p*3 to p*3+2. With 7 talents there are ceil(7/3)=3 pages, and
            // page 2 gets only entry 6, so the last page may hold fewer than three.
            int start = index * PageCount;
            for (var i = start; i < start + PageCount; i++)
            {
                if (i >= learned.Count)
                    continue;

                select.Add(learned[i]);
            }

            item.UpdateWidget(select);
        }
    }
}
