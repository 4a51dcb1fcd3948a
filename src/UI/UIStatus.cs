/*
 * Status form that lists the selected character's talents in a loop scroll, with each item filled
 * by CtrlStatus. It listens for UIHome character changes only while shown.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class UIStatus : UIForm
    {
        [SerializeField] private WGLoopScroll talent;

        private CtrlStatus controller;
        private UIHome home;

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlStatus(this);
            }

            base.Show();
            home = this.UI.Get<UIHome>();
            if (home != null) home.OnCharacterChanged += Home_OnCharacterChanged;
        }

        public override void Hide()
        {
            if (home != null) home.OnCharacterChanged -= Home_OnCharacterChanged;
            base.Hide();
        }

        private void Home_OnCharacterChanged(CharacterMapping mapping) => controller.OnCharacterChanged(mapping);

        public void UpdateTalent(int dataCount)
        {
            // Sets the item count and turns off the scroll's interaction. The items themselves are
            // filled through OnTalentItemUpdated.
            talent.UpdateWidget(dataCount, false);
            talent.IsEnable = false;
        }

        public void OnTalentItemUpdated(IScrollItme item) => controller.UpdateTalentItem(item);

        public void UpdateView(object sender, string name)
        {
        }
    }
}
