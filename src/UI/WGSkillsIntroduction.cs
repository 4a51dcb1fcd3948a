/*
 * Introduction of a skill: icon, name, hurt, range, area, cool-down, the MP it needs, its effect
 * and its description. A null info hides the widget.
 */
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// Fills the skill introduction slots, skipping any that are null, and shows the widget last.
    /// </summary>
    public class WGSkillsIntroduction : UIWidget
    {
        [SerializeField] private WGImage icon;

        [SerializeField] private WGText name;

        [SerializeField] private WGText hurt;

        [SerializeField] private WGText range;

        [SerializeField] private WGText area;

        [SerializeField] private WGText cd;

        [SerializeField] private WGText requestMP;

        [SerializeField] private WGText effectDescription;

        [SerializeField] private WGText description;

        public void UpdateWidget(SkillsIntroductionInfo skillsIntroductionInfo)
        {
            if (skillsIntroductionInfo != null)
            {
                if (icon != null) icon.Sprite = skillsIntroductionInfo.Icon;
                if (name != null) name.Text = skillsIntroductionInfo.Name;
                if (hurt != null) hurt.Text = skillsIntroductionInfo.Hurt;
                if (range != null) range.Text = skillsIntroductionInfo.Range;
                if (area != null) area.Text = skillsIntroductionInfo.Area;
                if (cd != null) cd.Text = skillsIntroductionInfo.CD;
                // Required MP is a number turned into text here, while hurt, range, area and
                // cool-down arrive as ready-made strings.
                if (requestMP != null) requestMP.Text = skillsIntroductionInfo.RequestMP.ToString();
                if (effectDescription != null) effectDescription.Text = skillsIntroductionInfo.EffectDescription;
                if (description != null) description.Text = skillsIntroductionInfo.Description;

                Show();
            }
            else
            {
                // A null info hides the widget and leaves the old text in place until the next
                // update.
                Hide();
            }
        }
    }
}
