/*
 * Shows a single item's name, category icon and description texts, or an empty state when no item
 * is given. A non-null info shows the widget, hides the empty placeholder, makes the texts visible
 * again and fills them. Null hides the texts and the category icon and shows the placeholder, but
 * leaves the widget itself shown. Each serialized reference is checked for null, so any of them
 * can be left unassigned in the prefab.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGPropsIntroduction : UIWidget
    {
        [SerializeField]
        private WGText propsName;
        [SerializeField]
        private WGImage propsCategory;
        [SerializeField]
        private WGText description;
        [SerializeField]
        private WGText effectDescription;
        [SerializeField]
        private WGText conditionDescription;

        [SerializeField]
        GameObject empty;

        public void UpdateWidget(PropsIntroductionInfo propsIntroductionInfo)
        {
            if (propsIntroductionInfo != null)
            {
                Show();
                if (empty != null)
                    empty.SetActive(false);
                // The texts are shown again here because the null branch hides them.
                foreach (WGText text in new[] { propsName, description, effectDescription, conditionDescription }) if (text != null) text.Show();
                if (propsName != null)
                    propsName.Text = propsIntroductionInfo.PropsName;
                if (propsCategory != null)
                {
                    propsCategory.gameObject.SetActive(true);
                    propsCategory.Sprite = propsIntroductionInfo.PropsCategory;
                }
                if (description != null)
                    description.Text = propsIntroductionInfo.Description;
                if (effectDescription != null)
                    effectDescription.Text = propsIntroductionInfo.EffectDescription;
                if (conditionDescription != null)
                    conditionDescription.Text = propsIntroductionInfo.ConditionDescription;
            }
            else
            {
                // The category icon is both deactivated and hidden, and the next Show call has to
                // turn it back on.
                if (propsCategory != null)
                    propsCategory.gameObject.SetActive(false);
                if (empty != null)
                    empty.SetActive(true);
                if (propsName != null)
                    propsName.Hide();
                if (propsCategory != null)
                    propsCategory.Hide();
                if (description != null)
                    description.Hide();
                if (effectDescription != null)
                    effectDescription.Hide();
                if (conditionDescription != null)
                    conditionDescription.Hide();
            }
        }
    }
}
