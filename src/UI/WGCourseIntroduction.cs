/*
 * Introduction of a course on the elective screen: condition (in the pass or fail colour), the
 * skills it teaches (one text each, the unused ones hidden), description, teacher's name and
 * portrait. A null info hides the widget.
 */
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// Shows the condition in the pass or fail colour, then the skills, the description and the
    /// teacher.
    /// </summary>
    public class WGCourseIntroduction : UIWidget
    {
        [SerializeField] private WGText conditionDescription;

        [SerializeField] private WGText[] learnableSkills = new WGText[0];

        [SerializeField] private WGText description;

        [SerializeField] private WGText teacherName;

        [SerializeField] private WGImage teacherProtrait;

        [SerializeField] private Color conditionPass = Color.white;

        [SerializeField] private Color conditionFail = Color.red;

        public void UpdateWidget(CourseIntroductionInfo courseIntroductionInfo)
        {
            if (courseIntroductionInfo != null)
            {
                if (conditionDescription != null)
                {
                    conditionDescription.Text = courseIntroductionInfo.ConditionDescription;
                    // The colour follows IsConditionPass alone, whatever the condition text says.
                    conditionDescription.Color = courseIntroductionInfo.IsConditionPass ? conditionPass : conditionFail;
                }
                for (int i = 0; i < learnableSkills.Length; i++)
                {
                    var skills = courseIntroductionInfo.learnableSkills;
                    // A slot past the info's skill list, or with a null or empty name, is hidden.
                    // With 4 slots and skills {"A", ""}, only slot 0 shows.
                    string skill = skills != null && i < skills.Length ? skills[i] : null;
                    if (string.IsNullOrEmpty(skill))
                        learnableSkills[i].Hide();
                    else
                    {
                        learnableSkills[i].Text = skill;
                        learnableSkills[i].Show();
                    }
                }
                if (description != null) description.Text = courseIntroductionInfo.Description;
                if (teacherName != null) teacherName.Text = courseIntroductionInfo.TeacherName;
                if (teacherProtrait != null) teacherProtrait.Sprite = courseIntroductionInfo.TeacherProtrait;

                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
