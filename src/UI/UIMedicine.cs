/*
 * Medicine inventory form that follows the character selected on the home screen. Show subscribes
 * to UIHome's change event and Hide unsubscribes, so a hidden form receives no character updates.
 */
using Fenratro.Controller;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class UIMedicine : UIFormInventory
    {
        private UIHome home;

        protected CtrlMedicine controller { get { return inventoryController as CtrlMedicine; } set { inventoryController = value; } }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlMedicine(this);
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

        public void OpenConfirmWindow(string message) => this.UI.OpenMessageWindow(message, ConfirmWindow_OnResult);

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                // After use, the home panel's character stats and this list are both refreshed.
                // home is the UIHome found in Show.
                controller.UseProps();
                home.UpdateCharacterProperty();
                controller.OnShow();
            }
        }
    }
}
