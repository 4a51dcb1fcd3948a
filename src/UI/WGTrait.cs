/*
 * Fills two fixed sets of trait buttons, unselected and selected, from the trait ids in a
 * TraitUIInfo, plus the remaining point count. Ids are resolved through the Trait table, and
 * unused buttons are cleared with null. A null info hides the widget, and an id missing from the
 * table logs an error and stops before the widget is shown.
 */
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Manager;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGTrait : UIWidget
    {
        [SerializeField]
        public List<WGTraitBtn> Unselect;
        [SerializeField]
        public List<WGTraitBtn> Selected;

        [SerializeField]
        WGText point;

        /// <summary>
        /// Each list in traitUIInfo must have no more entries than the matching button list,
        /// because the buttons are indexed directly by position.
        /// </summary>
        public void UpdateWidget(TraitUIInfo traitUIInfo)
        {
            if (traitUIInfo != null)
            {
                for (int i = 0; i < traitUIInfo.Unselect.Count; i++)
                {
                    var data = Data.Get<Trait>(traitUIInfo.Unselect[i]);

                    if (data == null)
                    {
                        Logger.Log($"請檢查{"Trait"}.txt 是否有該ID : {traitUIInfo.Unselect[i]}", Logger.LogLevel.ERROR);
                        return;
                    }

                    TraitItemInfo info = new TraitItemInfo();
                    info.ItemName = data.Name;
                    // A cost of 0 is raised to 1 on the Trait data before it is displayed and
                    // compared. So with 0 points, such a trait shows cost 1 and is marked as not
                    // affordable.
                    if(data.Point == 0)
                        data.Point += 1;
                    info.CostPoint = data.Point.ToString();
                    // The trait is affordable when the available points are at least its cost. For
                    // example, 3 points against a cost of 2 is affordable.
                    info.IsCostEnough = traitUIInfo.Point >= data.Point;
                    Unselect[i].UpdateWidget(info);
                }
                if (traitUIInfo.Unselect.Count < Unselect.Count)
                {
                    // Buttons past the supplied ids receive null, so they drop any earlier
                    // content.
                    for (int i = traitUIInfo.Unselect.Count; i < Unselect.Count; i++)
                        Unselect[i].UpdateWidget(null);
                }


                for (int i = 0; i < traitUIInfo.Selected.Count; i++)
                {
                    var data = Data.Get<Trait>(traitUIInfo.Selected[i]);

                    if (data == null)
                    {
                        Logger.Log($"請檢查{"Trait"}.txt 是否有該ID : {traitUIInfo.Selected[i]}", Logger.LogLevel.ERROR);
                        return;
                    }

                    TraitItemInfo info = new TraitItemInfo();
                    info.ItemName = data.Name;
                    // Selected traits show their cost but get no affordability check.
                    info.CostPoint = data.Point.ToString();
                    Selected[i].UpdateWidget(info);
                }

                if (traitUIInfo.Selected.Count < Selected.Count)
                {
                    for (int i = traitUIInfo.Selected.Count; i < Selected.Count; i++)
                        Selected[i].UpdateWidget(null);
                }
                point.Text = traitUIInfo.Point.ToString();
                Show();
            }
            else
            {
                Hide();
            }


        }



    }
    /// <summary>
    /// Input for WGTrait: two lists of Trait ids and the points left to spend.
    /// </summary>
    public class TraitUIInfo
    {
        public List<string> Unselect;
        public List<string> Selected;
        public int Point;
    }
}
