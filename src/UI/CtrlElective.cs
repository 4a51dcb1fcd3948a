/*
 * Lists the elective courses not yet taken, grouped by grade, and feeds them to the elective
 * screen. OnShow rebuilds the per-grade lists and hides tabs that end up empty. Tab selection then
 * calls UpdateCourses, each visible list row calls UpdateCourseBtn, and selecting a row calls
 * UpdateIntroduction. gradeIndex and courseIndex are shared state: OpenConfirmWindow and
 * ConfirmElective act on the course that UpdateIntroduction last selected. They rely on
 * UpdateCourseBtn having already set that course's IsConditionPass.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Fenratro.UI
{
    public class CtrlElective : CtrlFrom
    {
        private const string confirmHintId = "SecondaryInterface0101";
        private const string conditionFailHintId = "SecondaryInterface0102";

        private UIElective view;

        /// <summary>
        /// One list per Grade. Entries are added by Grade value in OnShow and read by integer index
        /// everywhere else.
        /// </summary>
        private EnumArray<Grade, List<ElectiveInfo>> sort = new EnumArray<Grade, List<ElectiveInfo>>();

        /// <summary>
        /// Starts at 0, so the first UpdateCourses(0) is not treated as a tab change.
        /// </summary>
        private int gradeIndex = 0;

        /// <summary>
        /// Stays -1 until a course row has been selected; SetFirstSelect relies on this.
        /// </summary>
        private int courseIndex = -1;

        /// <summary>
        /// When true, OpenConfirmWindow returns at once, so no course can be chosen. It is set
        /// through UIElective.SetIsViewMode.
        /// </summary>
        public bool IsViewMode = false;

        public CtrlElective(UIElective view) : base()
        {
            this.view = view;
        }

        public void OnShow()
        {
            var triggered = GameData.Elective.Triggered;

            var electives = Data.Get<Elective>().Values.ToList();

            // The lists are created on the first show and cleared on later shows, so repeated
            // shows do not pile up duplicate entries.
            for (int i = 0; i < sort.Count; i++)
            {
                if (sort[i] == null)
                    sort[i] = new List<ElectiveInfo>();
                else
                    sort[i].Clear();
            }

            for (int i = 0; i < electives.Count; i++)
            {
                var elective = electives[i];

                // Skipping ids that are already in the triggered set leaves only courses that have
                // not been confirmed.
                if (triggered.Contains(elective.Id))
                {
                    continue;
                }

                ElectiveInfo electiveInfo = new ElectiveInfo(elective.Id);

                sort[elective.Grade].Add(electiveInfo);
            }

            // A grade with no remaining courses has its tab hidden. Nothing here shows a tab
            // again.
            for (int i = 0; i < sort.Count; i++)
            {
                if (sort[i].Count == 0)
                    view.HideTabBtn(i);
            }
        }

        public void UpdateCourses(int index)
        {
            // Example: gradeIndex 0 and index 2 give true, so the list is reset. Re-selecting the
            // same tab gives false.
            bool isReset = gradeIndex != index ? true : false;

            gradeIndex = index;

            view.UpdateCourse(sort[gradeIndex].Count, isReset);
        }

        public void UpdateCourseBtn(IScrollItme item)
        {
            var electiveInfo = sort[gradeIndex][item.Index];

            var elective = electiveInfo.Elective;

            // A null Condition counts as passed. Otherwise the condition is evaluated each time
            // the row is drawn, and the result is stored for the introduction and confirm steps.
            electiveInfo.IsConditionPass = (elective.Condition == null) || elective.Condition.GetValue<bool>();

            var exteriorData = GameData.Exterior[elective.ExteriorId];

            // Takes the two characters at positions 3–4 of the Id, so the Id needs at least 5
            // characters or Substring throws. Example: Id "ABC12X" gives "MA12".
            string iconId = "MA" + elective.Id.Substring(3, 2);

            ScrollInfo info = new ScrollInfo();
            info.ItemIcon = Resource.Load<UnityEngine.Sprite>(string.Format(GameConfig.IconPath, iconId));
            info.ItemName = elective.Name;
            info.Remark = exteriorData.SurName + exteriorData.Name;
            info.IsConditionPass = electiveInfo.IsConditionPass;
            item.UpdateWidget(info);
        }

        /// <summary>
        /// Does nothing before any course has been selected. Only when the current course is the
        /// first row does it redraw that introduction.
        /// </summary>
        public void SetFirstSelect()
        {
            if (courseIndex == -1)
                return;
            else if (courseIndex == 0)
                UpdateIntroduction(0);
        }

        public void UpdateIntroduction(int index)
        {
            courseIndex = index;

            var electiveInfo = sort[gradeIndex][courseIndex];

            var elective = electiveInfo.Elective;

            var exteriorData = GameData.Exterior[elective.ExteriorId];

            string skills = string.Empty;
            for (int i = 0; i < elective.LearnableSkills.Count; i++)
            {
                skills += elective.LearnableSkills[i].Name;
            }

            CourseIntroductionInfo courseIntroductionInfo = new CourseIntroductionInfo();
            courseIntroductionInfo.ConditionDescription = elective.ConditionDescription;
            // Skill names are copied only up to the length of the fixed learnableSkills array; any
            // further skills are dropped.
            for (int i = 0; i < elective.LearnableSkills.Count; i++)
            {
                if (i < courseIntroductionInfo.learnableSkills.Length)
                    courseIntroductionInfo.learnableSkills[i] = elective.LearnableSkills[i].Name;
            }
            courseIntroductionInfo.Description = elective.Description;
            courseIntroductionInfo.TeacherName = exteriorData.SurName + exteriorData.Name;
            courseIntroductionInfo.TeacherProtrait
                = Resource.Load<UnityEngine.Sprite>(string.Format(GameConfig.HalfProtraitPath, exteriorData.Protrait));
            courseIntroductionInfo.IsConditionPass = electiveInfo.IsConditionPass;
            view.UpdateCourseIntroduction(courseIntroductionInfo);
        }

        public void OpenConfirmWindow()
        {
            if (IsViewMode)
                return;

            // A course whose condition failed gets the fail hint window instead of the confirm
            // prompt.
            if (!sort[gradeIndex][courseIndex].IsConditionPass)
            {
                string hint_string = Data.Get<StringTable>(conditionFailHintId)?.Text;
                view.OpenConditionFailWindow(hint_string);
            }
            else
            {
                var electiveInfo = sort[gradeIndex][courseIndex];
                var elective = electiveInfo.Elective;

                string hint_string = Data.Get<StringTable>(confirmHintId)?.Text;

                // The confirm hint fills its first placeholder with the course name. A missing or
                // empty hint becomes an empty message.
                hint_string = hint_string.IsNullOrEmpty() ? string.Empty : string.Format(hint_string, elective.Name);

                view.OpenConfirmWindow(hint_string);
            }
        }

        /// <summary>
        /// The view calls this after the player accepts the confirm window. It records the selected
        /// course's Id together with its IsRepeat flag.
        /// </summary>
        public void ConfirmElective()
        {
            var elective = sort[gradeIndex][courseIndex].Elective;
            GameData.Elective.ConfirmElective(elective.Id, elective.IsRepeat);
        }
    }

    /// <summary>
    /// Wraps one elective id. It looks up the Elective record once, at construction, and carries
    /// the condition result computed for list rows.
    /// </summary>
    public class ElectiveInfo
    {
        public IDataProvider Data => Game.Data;

        /// <summary>
        /// Anyone can set the id, but only this class can read it.
        /// </summary>
        public string ElectiveId { private get; set; }

        public Elective Elective { get; private set; }

        public bool IsConditionPass { get; set; }

        public ElectiveInfo(string id)
        {
            ElectiveId = id;

            Elective = Data.Get<Elective>(ElectiveId);

            // If no record matches, an error is logged and Elective stays null.
            if (Elective == null)
            {
                Logger.Log($"請檢查Elective.txt 是否有該ID : {ElectiveId}", Logger.LogLevel.ERROR, "white");
            }
        }
    }
}
