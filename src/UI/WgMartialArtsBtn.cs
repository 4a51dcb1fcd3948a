/*
 * Tab button that shows a martial art's name, icon and level from a MartialArtsInfo.
 */
using UnityEngine;
using WGUI = UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGMartialArtsBtn : WGTabBtn
    {
        [SerializeField] private WGText name;
        [SerializeField] private WGImage icon;
        [SerializeField] private WGText level;

        public void UpdateWidget(MartialArtsInfo martialArtsInfo)
        {
            if (martialArtsInfo != null)
            {
                name.Text = martialArtsInfo.Name;
                icon.Sprite = martialArtsInfo.Icon;
                level.Text = martialArtsInfo.Level;
                name.Show();
                icon.Show();
                level.Show();
                Show();
            }
            else
            {
                // On null, only the three children are hidden and the button keeps its current
                // visibility; the non-null path also shows the button itself.
                name.Hide();
                icon.Hide();
                level.Hide();
            }
        }
    }

    public class MartialArtsInfo
    {
        public string Name;
        public Sprite Icon;
        public string Level;
    }
}
