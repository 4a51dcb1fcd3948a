/*
 * A talent row for a scroll list. Its fixed talent slots are filled from a List<TalentInfo>, and
 * the RectTransform is cached on first access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI {

    public class WGTalentItem : UIWidget, IScrollItme {

        private RectTransform rectTransform;
        public RectTransform RectTransform {
            get {
                if (rectTransform == null)
                    rectTransform = base.GetComponent<RectTransform>();
                return rectTransform;
            }
        }
        public int Index { get; set; }

        [SerializeField]
        private Talent[] talents;

        [System.Serializable]
        private class Talent {
            public GameObject Obj;
            public WGText name;
            public WGText description;
        }

        public void UpdateWidget(params object[] obj) {
            if (obj != null) {
                var res = obj[0] as List<TalentInfo>;
                // Slots past the list are hidden, and entries past the slot count are not shown.
                // Example: 3 slots and 2 talents hide slot 2.
                for (int i = 0; i < talents.Length; i++) {
                    if (i >= res.Count) {
                        talents[i].Obj.SetActive(false);
                        continue;
                    }
                    var info = res[i];
                    talents[i].Obj.SetActive(true);
                    talents[i].name.Text = info.Name;
                    talents[i].description.Text = info.Description;
                }
                Show();
            } else {
                Hide();
            }
        }
    }

    public class TalentInfo {
        public string Name;
        public string Description;
    }
}
