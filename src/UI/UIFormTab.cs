/*
 * Base form for tabbed screens, pairing a WGTab with a CtrlFormTab. Show pushes the form onto the
 * input stack, sends "UI" to the game state machine and shows the tab. Hide undoes these steps in
 * reverse, ending with "UI_END" and the input pop. Opening a page goes through the tab: OpenForm
 * switches a tab on, and the tab's OnTabBtnIsOn callback asks the controller to show the matching
 * form.
 */
using Fenratro.Controller;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIFormTab : UIForm
    {
        [SerializeField] protected WGTab tab;

        /// <summary>
        /// Not assigned here. A subclass must set it before the form is hidden or gets input, since
        /// Hide and most input overrides call it without a null check.
        /// </summary>
        protected CtrlFormTab ctrl;

        public override void Show()
        {
            if (this.Input != null)
            {
                this.Input.Push(this);
            }

            Game.MainCamera.Blur(false, .5f);
            Game.FSM.SendEvent("UI");

            base.Show();

            this.tab.Show();
        }

        public override void Hide()
        {
            this.tab.Hide();
            // The controller's page is hidden before the form itself, and the input pop comes
            // last, mirroring Show.
            this.ctrl.HideForm();

            base.Hide();

            Game.MainCamera.Blur(true, .1f);
            Game.FSM.SendEvent("UI_END");

            if (this.Input != null)
            {
                this.Input.Pop(this);
            }
        }

        public void OpenForm(int index)
        {
            this.tab.IsOn(index);
        }

        public void OnTabBtnIsOn(int index, bool isOn)
        {
            // Switch-off callbacks are ignored; only the tab turned on shows its form.
            if (isOn)
                this.ctrl.ShowForm(index);
        }

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                // LB and RB move the tab selection left or right, Cancel closes the whole form,
                // and any other key goes to the controller if one is set.
                case Key.LB:
                    this.tab.Selectable.CurrentSelected =
                        this.tab.Selectable.FindNavigation(Direction.Left);
                    break;
                case Key.RB:
                    this.tab.Selectable.CurrentSelected =
                        this.tab.Selectable.FindNavigation(Direction.Right);
                    break;
                case Key.Cancel:
                    this.Hide();
                    break;

                default:
                    if(ctrl!= null)
                        this.ctrl.OnKeyDown(key);
                    break;
            }
        }

        public override void OnKeyUp(Key key) => this.ctrl.OnKeyUp(key);

        public override void OnKeyHeld(Key key) => this.ctrl.OnKeyHeld(key);

        public override void OnRightAxisMove(Vector2 axis) => this.ctrl.OnRightAxisMove(axis);

        public override void OnLeftAxisMove(Vector2 axis) => this.ctrl.OnLeftAxisMove(axis);

        public override void OnDPadAxisMove(Vector2 axis) => this.ctrl.OnDPadAxisMove(axis);

        public override void OnThirdAxisMove(float axis) => this.ctrl.OnThirdAxisMove(axis);

        public void UpdateView(object sender, string name)
        {
        }
    }
}
