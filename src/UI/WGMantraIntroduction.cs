/*
 * Mantra detail panel. UpdateWidget fills each assigned element from a MantraIntroductionInfo and
 * shows the widget, or hides it when given null. Each element is null-checked, so a prefab may
 * leave some unassigned.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGMantraIntroduction : UIWidget
    {
        [SerializeField] private WGImage icon;

        [SerializeField] private WGText name;

        [SerializeField] private WGText description;

        [SerializeField] private WGPaoMaDengText runEffect;

        [SerializeField] private WGText practiceEffect;

        public void UpdateWidget(MantraIntroductionInfo mantraIntroductionInfo)
        {
            if (mantraIntroductionInfo != null)
            {
                if (icon != null) icon.Sprite = mantraIntroductionInfo.Icon;
                if (name != null) name.Text = mantraIntroductionInfo.Name;
                if (description != null) description.Text = mantraIntroductionInfo.Description;
                // The run effect goes through AddMessage rather than a Text assignment.
                if (runEffect != null) runEffect.AddMessage(mantraIntroductionInfo.RunEffect);
                if (practiceEffect != null) practiceEffect.Text = mantraIntroductionInfo.PracticeEffect;

                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
