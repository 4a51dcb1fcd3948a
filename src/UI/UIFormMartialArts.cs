/*
 * The martial arts form creates its controller on the first Show. It shows either the skills
 * introduction or the mantra introduction, and filling one hides the other.
 */
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIFormMartialArts : UIForm
    {
        [SerializeField] private WGSkillsIntroduction skillsIntroduction = null;
        [SerializeField] private WGMantraIntroduction mantraIntroduction = null;

        protected CtrlFormMartialArts controller;

        public override void Show()
        {
            // Later Show calls reuse this controller, so one form keeps one controller.
            if (controller == null)
            {
                controller = new CtrlFormMartialArts(this);
            }
            base.Show();
        }

        /// <summary>
        /// The mantra panel is hidden after the skills panel is filled, which leaves only the
        /// skills introduction on screen.
        /// </summary>
        public void UpdateSkillIntroduction(SkillsIntroductionInfo skillsIntroductionInfo)
        {
            skillsIntroduction.UpdateWidget(skillsIntroductionInfo);
            mantraIntroduction.Hide();
        }

        public void UpdateMantraIntroduction(MantraIntroductionInfo mantraIntroductionInfo)
        {
            mantraIntroduction.UpdateWidget(mantraIntroductionInfo);
            skillsIntroduction.Hide();
        }
    }
}
