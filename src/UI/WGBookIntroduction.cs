/*
 * Introduction of a book on the reading screen: its icon, the condition for reading it and its
 * description. A null info hides the widget.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGBookIntroduction : UIWidget
    {
        [SerializeField] private WGImage icon;

        [SerializeField] private WGText conditionDescription;

        [SerializeField] private WGText description;

        public void UpdateWidget(BookIntroductionInfo bookIntroductionInfo)
        {
            if (bookIntroductionInfo != null)
            {
                if (icon != null) icon.Sprite = bookIntroductionInfo.Icon;
                if (conditionDescription != null) conditionDescription.Text = bookIntroductionInfo.ConditionDescription;
                if (description != null) description.Text = bookIntroductionInfo.Description;

                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
