/*
 * Course details for the view: teacher name and portrait, condition text and result, description,
 * and learnableSkills, which starts as three slots.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class CourseIntroductionInfo
    {
        public string ConditionDescription;
        public string[] learnableSkills = new string[3];
        public string Description;
        public string TeacherName;
        public Sprite TeacherProtrait;
        public bool IsConditionPass;
    }
}
