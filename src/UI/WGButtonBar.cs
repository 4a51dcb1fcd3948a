/*
 * Collects buttons under this bar. A button that is already present is ignored.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Fenratro.UI {

    public class WGButtonBar : UIWidget {
        private List<Button> ButtonList = new List<Button>();

        public void AddButton(Button btn) {
            if (ButtonList.Contains(btn)) return;
            // With false, the button keeps its local layout values under the new parent instead of
            // keeping its world position.
            btn.transform.SetParent(this.transform, false);
            ButtonList.Add(btn);
        }
    }
}
