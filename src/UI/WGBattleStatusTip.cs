/*
 * Battle tooltip that shows details for a skill, buffer, mantra or item belonging to a unit. Each
 * ShowTip overload sets the animator's Show flag, passes the unit to the ability info widget, and
 * then passes it the thing to describe. HideTip only clears the flag.
 */
using Artemis;
using Fenratro;
using Fenratro.Battle;
using Fenratro.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class WGBattleStatusTip : UIWidget
    {
        public WGAbilityInfo ability_info;

        private List<TipInfo> infos = new List<TipInfo>();

        public UIDynamic ui_dynamic;

        public WGTip Tip;

        public void ShowTip(WuxiaUnit unit, SkillData skill)
        {
            ui_dynamic.SetBool("Show", true);
            ability_info.SetUnit(unit);
            ability_info.ShowTip(skill);
        }

        public void ShowTip(WuxiaUnit unit, BufferInfo info)
        {
            ui_dynamic.SetBool("Show", true);
            ability_info.SetUnit(unit);
            ability_info.ShowTip(info);
        }

        public void ShowTip(WuxiaUnit unit, MantraData data)
        {
            ui_dynamic.SetBool("Show", true);
            ability_info.SetUnit(unit);
            ability_info.ShowTip(data);
        }

        public void ShowTip(WuxiaUnit unit, Props prop)
        {

            ui_dynamic.SetBool("Show", true);
            ability_info.SetUnit(unit);
            ability_info.ShowTip(prop);
        }

        /// <summary>
        /// Only the animation flag changes; the ability info keeps its last content.
        /// </summary>
        public void HideTip()
        {
            ui_dynamic.SetBool("Show", false);
        }
    }
}
