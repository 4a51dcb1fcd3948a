/*
 * A book list entry. It tints its icon, name and difficulty marks with pass or fail colours, shows
 * as many difficulty marks as the entry's Difficult value, toggles a sign, and hides itself when
 * given null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI {

    public class WGBookBtn : WGTabBtn, IScrollItme {

        [SerializeField]
        protected WGImage itemIcon;

        [SerializeField]
        protected WGText itemName;

        [SerializeField]
        protected List<WGImage> difficultIcons;

        [SerializeField]
        protected Color iconConditionPass;

        [SerializeField]
        protected Color nameConditionPass;

        [SerializeField]
        protected Color difficultIconPass;

        [SerializeField]
        protected Color conditionFail;

        [SerializeField]
        protected GameObject sign;

        public virtual void UpdateWidget(params object[] obj) {
            if (obj != null) {
                // The entry data is expected as the first argument.
                var grid = obj[0] as BookItemInfo;
                var icon = iconConditionPass;
                var diff = difficultIconPass;
                var name = nameConditionPass;
                // A failed condition uses conditionFail for the icon, the name and the difficulty
                // marks alike.
                if (!grid.IsConditionPass) {
                    icon = conditionFail;
                    name = conditionFail;
                    diff = conditionFail;
                }
                if(itemIcon != null) {
                    itemIcon.Color = icon;
                    itemIcon.Sprite = grid.ItemIcon;
                }
                if (itemName != null) { 
                    itemName.Color = name;
                    itemName.Text = grid.ItemName;
                }
                if(difficultIcons != null) {
                    if (difficultIcons.Count > 0) {
                        // Every mark is tinted and hidden first, so marks from a previous, higher
                        // difficulty do not stay visible.
                        foreach (var difficultIcon in difficultIcons) {
                            difficultIcon.Color = diff;
                            difficultIcon.gameObject.SetActive(false);
                        }
                    }
                    // The first Difficult marks are shown. Example: Difficult 3 shows marks 0, 1
                    // and 2.
                    for (int i = 0; i < grid.Difficult; i++) {
                        difficultIcons[i].gameObject.SetActive(true);
                    }
                }
                if (sign != null)
                    sign.SetActive(grid.IsShowSign);
                Show();
            } else {
                Hide();
            }
        }
    }

    /// <summary>
    /// Defaults: no icon, an empty name, a passed condition, one difficulty mark and no sign.
    /// </summary>
    public class BookItemInfo {
        public Sprite ItemIcon= null;
        public string ItemName = string.Empty;
        public bool IsConditionPass = true;
        public int Difficult = 1;
        public bool IsShowSign = false;
    }
          
}
